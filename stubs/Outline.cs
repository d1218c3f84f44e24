// Stand-in for the outline renderer effect the game puts on its units: it keeps the colour,
// mode and width the game sets and draws nothing.
using UnityEngine;

public class Outline : MonoBehaviour
{
    public enum Mode { OutlineAll, OutlineVisible }

    public Mode OutlineMode;
    public Color OutlineColor = Color.white;
    public float OutlineWidth = 2f;
}
