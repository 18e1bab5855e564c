using System.Linq;
using Example;
using GARRETRA;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// A main menu test: the server stand-in publishes the menu's seasons, and the menu scene's host
    /// part (example/MainMenuScene.cs) builds it when it loads, as example/BootScene.cs builds the boot
    /// scene; what a player does on the menu.
    /// </summary>
    public abstract class MainMenuTest : GameTest
    {
        protected MainMenuScene _menu;

        protected MainMenuTest()
        {
            MainMenuScene.SeedServer();
            MainMenuScene.BuildOnLoad(built => _menu = built);
            BootScene.BuildOnLoad();
        }

        /// <summary>Loads the menu and runs it until its first screen shows, its input on.</summary>
        protected MainMenuScene OpenMenu(string firstScreen = "Title")
        {
            _menu = null;
            SceneManager.LoadScene(MainMenuScene.Name);
            Assert.True(Engine.RunUntil(() => _menu != null && _menu.Transition.CurrentState == firstScreen, 10f));
            _menu.TransitionEvents.RaiseEvent("EnableAction");
            return _menu;
        }

        /// <summary>The shown T, the last opened where several are.</summary>
        protected static T Shown<T>() where T : Component
        {
            return Object.FindObjectsOfType<T>().LastOrDefault(c => c.gameObject.activeInHierarchy);
        }

        /// <summary>The shown button of that name.</summary>
        protected static Button Find(string name) { return Object.FindObjectsOfType<Button>().First(b => b.name == name && b.gameObject.activeInHierarchy); }

        /// <summary>Answers the open parental gate's sum as a parent would, off by the given amount.</summary>
        protected static void AnswerGate(int off = 0)
        {
            var gate = Object.FindObjectsOfType<UIParentalGate>().Single(g => g.gameObject.activeSelf);
            var factors = Host.Get<Text>(gate, "_questionText").text.Split(' ');
            Host.Get<InputField>(gate, "_answerInput").text = (int.Parse(factors[0]) * int.Parse(factors[2]) + off).ToString();
            Host.Tap(Host.Get<Button>(gate, "_okBtn"));
        }

        /// <summary>The login panel (from the title's login button, unless it is open already): e-mail and password, OK.</summary>
        protected static void LogIn(string email, string password, bool tapLogin = true)
        {
            if (tapLogin) Host.Tap(Find("Login"));
            var login = Shown<UILogin>();
            Host.Get<InputField>(login, "_emailInput").text = email;
            Host.Get<InputField>(login, "_passwordInput").text = password;
            Host.Tap(Host.Get<Button>(login, "_okBtn"));
        }
    }
}
