/*
 * A store button that grants a set number of coins. It shows the amount on its label in Awake, and
 * when a purchase succeeds it opens a message menu, counts a BuyIAP achievement step and adds the
 * coins to GameData.
 */
using UnityEngine;
using UnityEngine.UI;
using WelbeVel;
using WelbeVel.IAP;
using WelbeVel.Menus;

#pragma warning disable 0618 //disable legacy of UnityEngine.Purchasing
public class IAPCoinsProductButton : vg_IAPProductButton
{
	[MenuName]
	public int productPurchaseMessage;
    public int coins;
    public Text coinsText;

    protected override void Awake()
    {
        base.Awake();
        if (coinsText != null)
        {
            coinsText.text = coins.ToString();
        }
    }

    protected override void ProductPurchase(vg_IAPManagers.IAPProduct product)
    {
        MessageMenu messageMenu = MenuManager.instance.OpenMenu(productPurchaseMessage).menu.GetComponent<MessageMenu>();
        messageMenu.text.text = "You have received " + coins + " rewind";
        AchievementsManager.instance.ProgressAchievement(AchievementsManager.AchievementsType.BuyIAP, 1, true);
        // The totalCoins setter stores the new balance and notifies listeners.
        GameData.instance.totalCoins += coins;
    }
}
#pragma warning restore 0618
