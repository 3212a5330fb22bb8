using System;
using UnityEngine;

namespace WelbeVel.Menus
{
    public class MenuManager : Singleton<MenuManager>
    {
        [Serializable]
        public class Menu
        {
            public GameObject menu;
        }

        public Menu[] menus;
        [MenuName]
        public int messageBoxMenu;
        Menu current;

        public Menu OpenMenu(int index)
        {
            return OpenMenu(index, true, false);
        }

        // closeCurrent hides the menu open now; popUp shows this one over it without making it the current menu.
        public Menu OpenMenu(int index, bool closeCurrent, bool popUp)
        {
            if (closeCurrent && current != null)
                current.menu.SetActive(false);
            Menu opened = menus[index];
            opened.menu.SetActive(true);
            if (!popUp)
                current = opened;
            return opened;
        }

        public void MessageBox(string text, MessageType type, Action yesAnswer, Action noAnswer)
        {
            MessageMenu box = OpenMenu(messageBoxMenu, false, true).menu.GetComponent<MessageMenu>();
            box.text.text = text;
            box.type = type;
            box.yesAnswer = yesAnswer;
            box.noAnswer = noAnswer;
        }
    }
}
