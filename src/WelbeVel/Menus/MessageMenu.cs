using System;
using UnityEngine;
using UnityEngine.UI;

namespace WelbeVel.Menus
{
    public enum MessageType { RateMe }

    public class MessageMenu : MonoBehaviour
    {
        public Text text;
        public MessageType type;
        public Action yesAnswer;
        public Action noAnswer;
    }
}
