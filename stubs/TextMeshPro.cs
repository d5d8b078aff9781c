// Stand-in for TextMeshPro (TMPro): text with a font size; laying out the mesh belongs to the renderer.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text = "";
        public float fontSize = 36;
        public bool enableAutoSizing;

        /// <summary>Mesh work belongs to the renderer: nothing to do.</summary>
        public void ForceMeshUpdate() { }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
