// Stand-in for TextMesh Pro (namespace TMPro): the 3D text component, keeping its text and colour; nothing is drawn.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }
}
