/*
 * On Start, measures the preferred width of a sample string using the attached Text's generation
 * settings; Update does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextWithTextureTool : MonoBehaviour
{
    Text curText;
    void Start()
    {
        curText = GetComponent<Text>();
        TextGenerationSettings settings = curText.GetGenerationSettings(Vector2.zero);     
        TextGenerator gen = new TextGenerator();
        gen.GetPreferredWidth("XXXXX ", settings);
    }

    // Update is called once per frame
    void Update()
    {
	
    }
}
