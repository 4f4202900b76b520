// Stand-in for MegaFiers' MegaModifiers: the component that runs an object's mesh modifiers. Only
// named as a field type by the game's modifier context; it modifies nothing.
using UnityEngine;

public class MegaModifiers : MonoBehaviour
{
}
