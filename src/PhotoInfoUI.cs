/*
 * Shows a photo's score breakdown as two text columns, labels and values, revealed row by row,
 * with an optional comment box. ShowData activates the panel, clears both columns and restarts the
 * reveal coroutine. Hide deactivates the panel and clears the static isActive flag, which ESCMenu
 * reads to decide what Escape closes. Each frame, both columns are auto-sized and then fixed to
 * the smaller of the two sizes so their rows stay aligned.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class PhotoInfoUI : MonoBehaviour
{
    public static PhotoInfoUI instance;
    public static bool isActive;
    
    [SerializeField]
    private TextMeshProUGUI labels;
    [SerializeField]
    private TextMeshProUGUI values;
    [SerializeField]
    private TextMeshProUGUI commentText;

    private Coroutine currentCoroutine;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        Hide();
    }

    public void Hide() {
        // Deactivating the object also stops a running reveal coroutine.
        gameObject.SetActive(false);
        isActive = false;
        commentText.transform.parent.gameObject.SetActive(false);
    }

    public void ShowData(Dictionary<string, int> points, string comment)
    {
        gameObject.SetActive(true);
        isActive = true;
        commentText.text = comment;
        // The comment box is the text's parent object and is shown only for a non-empty comment.
        commentText.transform.parent.gameObject.SetActive(comment != "");
        
        labels.text = "";
        values.text = "";
        
        // Stopping the previous reveal keeps two coroutines from appending into the same cleared
        // text.
        if (currentCoroutine != null) StopCoroutine(currentCoroutine);
        currentCoroutine = StartCoroutine(ShowDataOperation(points));
    }

    /// <summary>
    /// Timing is a 2.5 s pause, then one row every 1.2 s, then 0.6 s before the total; with three
    /// entries the total appears after 2.5 + 3.6 + 0.6 = 6.7 s.
    /// </summary>
    IEnumerator ShowDataOperation(Dictionary<string, int> points) {
        int total = 0;
        yield return new WaitForSeconds(2.5f);
        
        foreach (var (label, value) in points) {
            // Negative values are red; zero and positive values are green.
            string colorCode = value < 0 ? "<color=\"red\">" : "<color=\"green\">";
            labels.text += "<nobr>" + colorCode + label + "</nobr>\n";
            values.text += string.Format("{0}{1}\n", colorCode, value);
            total += value;
            yield return new WaitForSeconds(1.2f);
        }

        yield return new WaitForSeconds(0.6f);
        
        labels.text += "\n<b><color=\"white\">Total</b>";
        values.text += string.Format("\n<b><color=\"white\">{0}</b>", total);
    }

    void Update()
    {
        labels.enableAutoSizing = true;
        values.enableAutoSizing = true;
        labels.ForceMeshUpdate();
        values.ForceMeshUpdate();
        // Auto-sizing measures the size each column would pick on its own, and the smaller one
        // wins so both fit: sizes of 36 and 28 make both columns use 28.
        var fontSizeUsed = Mathf.Min(labels.fontSize, values.fontSize);

        labels.enableAutoSizing = false;
        values.enableAutoSizing = false;
        labels.fontSize = fontSizeUsed;
        values.fontSize = fontSizeUsed;
        labels.ForceMeshUpdate();
        values.ForceMeshUpdate();
    }
}
