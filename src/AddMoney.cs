using UnityEngine;

public class AddMoney : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Debug keys: GetKeyDown fires once per press, so each press of A or S adds one fixed
        // batch.
        if (Input.GetKeyDown(KeyCode.A)) {
            GeneralStats.AddCoins(10000); //Coins
        }
        if (Input.GetKeyDown(KeyCode.S))
        {
            GeneralStats.AddHardCoins(1000); //HardCoins
        }
    }
}
