// Stand-in for TextMeshPro (TMPro), not its code: text components that hold their text, colour
// and page. A page of the stand-in's fixed-size text box holds LinesPerPage lines.
using UnityEngine;
using UnityEngine.Events;

namespace TMPro
{
    public class TMP_TextInfo
    {
        public int pageCount;
    }

    public class TextMeshProUGUI : Component
    {
        public const int LinesPerPage = 10;

        public string text = string.Empty;
        public Color color = Color.white;
        public int pageToDisplay = 1;
        public TMP_TextInfo textInfo = new TMP_TextInfo();

        public void SetText( string sourceText )
        {
            text = sourceText;
        }

        public void ForceMeshUpdate()
        {
            textInfo = new TMP_TextInfo { pageCount = ( text.Split( '\n' ).Length + LinesPerPage - 1 ) / LinesPerPage };
        }
    }

    public class TMP_InputField : Component
    {
        public string text = string.Empty;
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();
    }
}
