/*
 * Holds the UI references for one upgrade entry and forwards its button press to the controller
 * with the index stored by SetIndex, so SetIndex must run first.
 */
using UnityEngine.UI;
using UnityEngine;

public class NewUpgradePanel : MonoBehaviour
{
    public Text actualUpgradeInfo;
    public Text nextUpgradeInfo;
    public Text finalUpgradeInfo;
    public Text lvl;
    public Text price;
    public GameObject button;
    public GameObject progressBar;
    public Image progress;
    public Image tick;
    public Text completed;
    public UpgradesPanelController controller;

    int index;

    public void SetIndex(int i)
    {
        index = i;
    }

    public void Button ()
    {
        controller.Button(index);
    }
}
