// Stand-in for Unity's Standard Assets image effects (UnityStandardAssets.ImageEffects): the colour correction
// effect, as a behaviour that keeps its saturation; nothing is rendered.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class ColorCorrectionCurves : MonoBehaviour
    {
        public float saturation = 1f;
    }
}
