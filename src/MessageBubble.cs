/*
 * Shows a text bubble and hides it after a delay. A new message replaces the old one and restarts
 * the timer.
 */
using System.Collections;
using UnityEngine;
using TMPro;

[RequireComponent(typeof(Canvas))]
public class MessageBubble : MonoBehaviour
{
	public TMP_Text text;
	private Canvas canvas;
	private Coroutine coroutine;
	private void Awake()
	{
		canvas = GetComponent<Canvas>();
		gameObject.SetActive(false);
	}
	public void ShowMessage(string message, float time)
	{
		if(coroutine != null)
		{
			StopCoroutine(coroutine);
		}
		text.text=message;
		gameObject.SetActive(true);
		coroutine = StartCoroutine(HideWait(time));

	}

	private IEnumerator HideWait(float time)
	{
		// The countdown starts only after the right mouse button and PlayerControl.shooting are
		// both released; both are checked every 0.01 s.
		while (Input.GetMouseButton(1) || PlayerControl.shooting)
		{
			yield return new WaitForSeconds(.01f);
		}
		yield return new WaitForSeconds(time);
		gameObject.SetActive(false);
	}
}
