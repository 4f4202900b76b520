// Stand-in for the Shatter Toolkit's Edge: one edge of a mesh being cut, between two vertex
// indices. Only named as a field type by the game's cut declarations.
public class Edge
{
    public int index0;
    public int index1;
}
