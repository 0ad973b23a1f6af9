/*
 * Writes a name to the TextMesh with each backslash-separated part on its own line.
 */
using UnityEngine;

public class IconStation : MonoBehaviour
{
    public TextMesh text;
    private string[] s;

    public void SetName(string n)
    {
        text.text = null;
        s = n.Split('\\');
        for (var i = 0; i < s.Length; i++) text.text += s[i] + '\n';
    }
}
