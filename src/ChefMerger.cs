/*
 * Runs in the editor as a one-shot tool: ticking phase1 clones stubChef at the stub's position and
 * moves and reskins the clone's arms holder to match the target. When the target has a
 * ChefController, that chef's layout and sprites are also copied into the clone, while expression
 * sprites and fire settings go the other way, from the clone into the target. The arms sprite is
 * read from the target's child 0 when it has a ClientController and from child 1 otherwise.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ChefMerger : MonoBehaviour
{
    public GameObject target;
    public ChefController stubChef;

    public bool phase1 = false;

    void Update()
    {
        if(phase1)
        {
            // Cleared before the work starts, so each tick of the box runs the merge once rather
            // than on every editor update.
            phase1 = false;

            ChefController targetChef = target.GetComponent<ChefController>();
            ClientController targetClient = target.GetComponent<ClientController>();

            GameObject goNewChef = Instantiate(stubChef.gameObject);
            ChefController newChef = goNewChef.GetComponent<ChefController>();
            ClientController newClient = goNewChef.GetComponent<ClientController>();
            goNewChef.transform.position = stubChef.transform.position;

            // Child 1 of the clone is taken as the arms holder. Its children are gathered into an
            // array first because reparenting them while reading GetChild would shift the indices.
            Transform armsParent = goNewChef.transform.GetChild(1);
            Transform[] armsChilds = new Transform[armsParent.childCount];
            for (int i = 0; i < armsChilds.Length; ++i)
            {
                armsChilds[i] = armsParent.GetChild(i);
            }
            // Moving the children to the root before moving the holder keeps them at their world
            // positions; reattaching them afterwards means only the holder has moved.
            for (int i = 0; i < armsChilds.Length; ++i)
            {
                armsChilds[i].parent = goNewChef.transform;
            }

            armsParent.transform.position = target.transform.GetChild(
                (targetClient != null) ? 0 : 1
            ).position;

            armsParent.GetComponent<SpriteRenderer>().sprite = target.transform.GetChild(
            (targetClient != null) ? 0 : 1
            ).GetComponent<SpriteRenderer>().sprite;

            for (int i = 0; i < armsChilds.Length; ++i)
            {
                armsChilds[i].parent = armsParent;
            }

            if (targetChef != null)
            {
                newChef.index = targetChef.index;

                // Each loop indexes both chefs with the same i but takes its bound from only one
                // of them, so the other chef's array must be at least as long.
                for (int i = 0; i < targetChef.normalEyes.Length; ++i)
                {
                    newChef.normalEyes[i].transform.localPosition = targetChef.normalEyes[i].transform.localPosition;
                    newChef.normalEyes[i].sprite = targetChef.normalEyes[i].sprite;
                }

                newChef.normalMouth.transform.localPosition = targetChef.normalMouth.transform.localPosition;
                newChef.normalMouth.sprite = targetChef.normalMouth.sprite;

                for (int i = 0; i < targetChef.fireEyes.Length; ++i)
                {
                    newChef.fireEyes[i].transform.localPosition = targetChef.fireEyes[i].transform.localPosition;
                    newChef.fireEyes[i].sprite = targetChef.fireEyes[i].sprite;
                }

                for (int i = 0; i < targetChef.lockedRenderers.Length; ++i)
                {
                    newChef.lockedRenderers[i].transform.localPosition = targetChef.lockedRenderers[i].transform.localPosition;
                    newChef.lockedRenderers[i].sprite = targetChef.lockedRenderers[i].sprite;
                }

                for (int i = 0; i < newChef.fire.Length; ++i)
                {
                    newChef.fire[i].transform.localPosition = targetChef.fire[i].transform.localPosition;
                }

                newChef.skinBack.transform.localPosition = targetChef.skinBack.transform.localPosition;
                newChef.skinBody.sprite = targetChef.skinBody.sprite;
                
                for (int i = 0; i < newChef.skinArms.Length; ++i)
                {
                    newChef.skinArms[i].transform.localPosition = targetChef.skinArms[i].transform.localPosition;
                    newChef.skinArms[i].sprite = targetChef.skinArms[i].sprite;
                }

                newChef.skinFront.transform.localPosition = targetChef.skinFront.transform.localPosition;
                newChef.skinFront.sprite = targetChef.skinFront.sprite;

                for (int i = 0; i < newChef.kigurumiHide.Length; ++i)
                {
                    newChef.kigurumiHide[i].transform.localPosition = targetChef.kigurumiHide[i].transform.localPosition;
                    newChef.kigurumiHide[i].sprite = targetChef.kigurumiHide[i].sprite;
                }

                // These assignments copy from the clone into the target, so the target ends up
                // with the stub's expression sprites and fire settings.
                targetChef.normalMouthSprite = newChef.normalMouthSprite;
                targetChef.openHappyMouthSprite = newChef.openHappyMouthSprite;
                targetChef.openOnFireMouthSprite = newChef.openOnFireMouthSprite;
                targetChef.normalEyesSprite = newChef.normalEyesSprite;
                targetChef.closedHappyEyesSprite = newChef.closedHappyEyesSprite;
                targetChef.closedArrowEyesSprite = newChef.closedArrowEyesSprite;
                targetChef.closedAngryMouth = newChef.closedAngryMouth;
                targetChef.fireSpeed = newChef.fireSpeed;
                targetChef.fireEndScale = newChef.fireEndScale;

                for (int i = 0; i < newChef.armsRend.Length; ++i)
                {
                    newChef.armsRend[i].transform.localPosition  = targetChef.armsRend[i].transform.localPosition;
                    newChef.armsRend[i].sprite = targetChef.armsRend[i].sprite;
                }

                for (int i = 0; i < newChef.arms.Length; ++i)
                {
                    newChef.arms[i].transform.localPosition = targetChef.arms[i].transform.localPosition;
                }

                // Copies the marker references, so the clone's arm poses are computed from the
                // target's marker transforms.
                newChef.armIdlePosition = targetChef.armIdlePosition;
                newChef.armUpPosition = targetChef.armUpPosition;
            }
        }
    }
}
