// Stand-in for the Shatter Toolkit's UvMapper: the component that maps texture coordinates onto the
// faces a cut makes. Only named as a parameter type by the game's hull interface; it maps nothing.
using UnityEngine;

public class UvMapper : MonoBehaviour
{
}
