/*
 * A plain data holder for a dialog's UI object, role texture name, text, flags, position,
 * background width and close time.
 */
using UnityEngine;

public class TempDialogData 
{
	public GameObject dialogUI;
	public string roleTexture = string.Empty;
	public float closeTime = 8.0f;
	public string contentTxt = string.Empty;
	public bool needTip;
	public bool needRoleInAudio;
	public Vector3 pUiPos = Vector3.zero;
	public float bgUiWeight = 560f;
}
