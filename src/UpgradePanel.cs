/*
 * Holds one upgrade row's description, coin text and button, plus an index set through SetIndex.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradePanel : MonoBehaviour
{
    public Text description;
    public Text coinsQtyText;
    public GameObject button;
    int index;
    public void SetIndex(int i)
    {
        index = i;
    }
    public void Button()
    {

    }
}
