// Stand-in for the Shatter Toolkit's Edge: one edge of a mesh being cut. Only named as a field type
// by the game's cut declarations, so it holds nothing.
public class Edge
{
}
