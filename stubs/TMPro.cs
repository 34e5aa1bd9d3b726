// Stand-in for TextMeshPro, which can't be had here: TMP_Text as a UI text and the input validator base.
namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text;
    }

    public abstract class TMP_InputValidator
    {
        public abstract char Validate(ref string text, ref int pos, char ch);
    }
}
