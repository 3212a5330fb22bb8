/*
 * A store button that grants a set amount of money. It shows the amount on its label in Awake, and
 * when a purchase succeeds it opens a message menu, counts a BuyIAP achievement step and adds the
 * money through GameData.
 */
using UnityEngine;
using WelbeVel.Menus;
using WelbeVel;
using WelbeVel.IAP;
using UnityEngine.UI;

#pragma warning disable 0618 //disable legacy of UnityEngine.Purchasing
public class IAPMoneyProductButton : vg_IAPProductButton
{
	[MenuName]
	public int productPurchaseMessage;
	public int money;
	public Text moneyText;

	protected override void Awake()
	{
		base.Awake ();
		if (moneyText != null)
		{
			moneyText.text = money.ToString();
		}
	}

	protected override void ProductPurchase(vg_IAPManagers.IAPProduct product)
	{
		MessageMenu messageMenu = MenuManager.instance.OpenMenu(productPurchaseMessage).menu.GetComponent<MessageMenu>();
		messageMenu.text.text = "You have received $" + money;
        AchievementsManager.instance.ProgressAchievement(AchievementsManager.AchievementsType.BuyIAP, 1, true);
		// AddMoney keeps the total at zero or above, stores it and notifies listeners.
		GameData.instance.AddMoney(money);
	}
}
#pragma warning restore 0618
