// Stand-in for EasyFontTextMesh: a 3D text mesh that keeps its text (nothing is rendered).
using UnityEngine;

public class EasyFontTextMesh : MonoBehaviour {
    public string Text = string.Empty;
}
