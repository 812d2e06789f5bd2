// Stand-in for the tk2d text mesh: it keeps the text it is given and draws nothing.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    public string text;
}
