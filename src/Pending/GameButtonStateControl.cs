// Placeholder, not game code: issue 9 brings the first-commit file src/GameButtonStateControl.cs into the build.
// Only the type GameCakeStirrerUIControl's (unused) serialized field names; delete this file when src/GameButtonStateControl.cs comes in.
using UnityEngine;

public class GameButtonStateControl : MonoBehaviour
{
}
