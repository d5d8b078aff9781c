using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// Sets the font size from the screen height, so text keeps its proportion when the window changes.
/// </summary>
public class TextSizeSetter : MonoBehaviour
{
	[Tooltip("How many lines should fit on the screen. Size of text = screen height / textScreenRatio.")]
	public float textScreenRatio = 30;

	void OnValidate()
	{
		// Also runs in the editor, so size changes can be previewed.
		ScaleText();
	}
	
	private void OnEnable()
	{
		ScaleText();
	}

	private void Start()
	{
		ScaleText();
	}
	
	private void ScaleText() 
	{
		// text size relative to screen height -> window resizing works as expected
		GetComponent<TextMeshProUGUI>().fontSize = Screen.height / textScreenRatio;
	}
}
