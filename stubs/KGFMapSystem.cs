// Stand-in for the KGF minimap plug-in: the map keeps its target and each icon its visibility.
using UnityEngine;

public class KGFMapSystem : MonoBehaviour
{
    public GameObject target { get; private set; }
    public void SetTarget(GameObject target) { this.target = target; }
}

public class KGFMapIcon : MonoBehaviour
{
    public bool visible = true;
    public void SetVisibility(bool visible) { this.visible = visible; }
}
