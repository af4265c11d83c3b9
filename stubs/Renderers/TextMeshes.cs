// Stand-in for the text renderers tk2dTextMesh (2D Toolkit) and EasyFontTextMesh (Easy Font): they keep what is set.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    public string text = "";
}

public class EasyFontTextMesh : MonoBehaviour
{
    public string text = "";
    public Color FontColorTop = Color.white;
    public Color FontColorBottom = Color.white;
    public bool EnableShadow;
    public Color ShadowColor = Color.black;
    public bool EnableOutline;
    public Color OutlineColor = Color.black;
    public int FontSize = 16;
    public float Size = 16f;
}
