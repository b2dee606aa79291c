using System.Linq;
using UnityEngine;
using UnityStub;

namespace Host
{
    public static partial class Scenes
    {
        // The main menu: the menu buttons, the settings, the notify/review prompt, the shop ("Hot Stuff"),
        // the workshop links, the register-key dialog and the start-up news. Every panel is open at start,
        // as nothing in the scripts opens one.
        static void MainMenu()
        {
            Common("Main Camera");
            // In the menu scene the track of the scene (LevelMusic, level 0) is the menu track.
            var music = Engine.AllObjects().Last(o => o.name == "ClientServer").GetComponent<MusicManager>();
            music.LevelMusic = music.MenuMusic;

            var panel = New("MainUIPanel");
            Add<UIPanel>(panel);
            var fade = Add<TweenAlpha>(panel);
            fade.from = 0f;
            fade.to = 1f;

            var buttons = New("MenuButtons", panel);
            var plusLabel = Label("PlusLabel", New("PlusMarks", buttons));
            Add<ButtonPlayGame>(Button("ButtonPlay", buttons, "Play")).plusLabel = plusLabel;
            var plus = Button("ButtonGamePlus", buttons, "Game+");
            plus.SetActive(false);
            var gamePlus = Add<ButtonPlayGame>(plus);
            gamePlus.isPlus = true;
            gamePlus.plusLabel = plusLabel;
            var plusControl = Add<GamePlusControl>(buttons);
            plusControl.plusLabel = plusLabel;
            plusControl.gameplusButton = plus;
            Add<ButtonResetGameDiff>(Button("ButtonResetGameDiff", buttons, "Reset difficulty"));
            Add<ButtonNest>(Button("ButtonNest", buttons, "Nest"));
            Add<ButonExit>(Button("ButtonExit", buttons, "Exit"));
            Label("LoadingLabel", panel);

            var news = New("MenuNews", panel);
            Label("VersionLabel", news);
            Label("NewItemsLabel", news);
            Add<UpdateDisplayRanks>(news);

            Settings(New("MenuSettings", panel));
            Prompt(New("MenuPrompt", panel));
            Shop(New("MenuShopGui", panel));

            Add<ButtonWorkshopGuide>(Button("ButtonWorkshopGuide", panel, "Workshop guide"));
            Add<ButtonWorkshopTerms>(Button("ButtonWorkshopTerms", panel, "Workshop terms"));

            var register = New("MenuRegisterKey", panel);
            var key = New("InputKey", register);
            Add<UIInput>(key);
            Add<InputPaste>(key);
            Add<ButtonPasteKey>(Button("ButtonPasteKey", register, "Paste"));
            Add<ButtonRegisterCancel>(Button("ButtonRegisterCancel", register, "Cancel"));
            MainMenuExtras();
        }

        // Volume and camera sliders (the label carries GuiSettingsVolume, the slider sends it OnSliderChange),
        // the quality popup, the key bindings with their instruction labels, and the notify-friends checkbox.
        static void Settings(GameObject root)
        {
            Volume(root, "Music", "SetMusic", 0.4f, 0);
            Volume(root, "Sound", "SetSound", 0.5f, 0);
            Volume(root, "CameraSens", "SetCameraSens", 4f, 10);
            var quality = New("PopupQuality", root);
            Add<UIPopupList>(quality);
            Add<PopupQuality>(quality);

            foreach (var name in new[] { "InstructionsKeyLabel", "01LabelKeysMovement", "02LabelCamKeys", "05LabelCancel" })
                Label(name, root);
            // KeyName, keyboard default, gamepad default: GameManagerGlobal.ControllerChange's defaults.
            foreach (var k in new[] { ("Run", 17, 17), ("Jump", 70, 11), ("Hide", 15, 13), ("Hit", 18, 18), ("Photo", 14, 14), ("Dance", 66, 16) })
            {
                var b = Button("ButtonKey" + k.Item1, root, "");
                Add<UIButtonKeys>(b);
                var assign = Add<GuiAssignKey>(b);
                assign.KeyName = k.Item1 + "IC";
                assign.KeyDefault = k.Item2;
                assign.KeyDefaultG = k.Item3;
            }
            Add<CameraHotKey>(Label("CameraHotKeyLabel", root).gameObject);

            var notify = Button("ButtonNotifyFriends", root, "Notify friends");
            Add<UICheckbox>(notify).isChecked = true;
            Add<ButtonNotifyFriends>(notify);
        }

        static void Volume(GameObject root, string name, string option, float byDefault, int magnitude)
        {
            var label = Label(name + "Label", root).gameObject;
            var slider = New(name + "Slider", root);
            Add<UISlider>(slider).eventReceiver = label;
            var volume = Add<GuiSettingsVolume>(label);
            volume.OptionName = option;
            volume.DefaultFloat = byDefault;
            volume.Slider = slider;
            volume.magnitude = magnitude;
        }

        // NewVersionCheck's Yes and No: one question label, each button hiding the other.
        static void Prompt(GameObject root)
        {
            var question = Label("PromptLabel", root);
            var yes = Button("ButtonPromptYes", root, "Yes");
            var no = Button("ButtonPromptNo", root, "No");
            foreach (var b in new[] { yes, no })
            {
                var check = Add<NewVersionCheck>(b);
                check.label = question;
                check.isNo = b == no;
                check.otherButton = b == no ? yes : no;
            }
        }

        // One row an item: the buy button (its own label first), the "new" marker and the prices table.
        static void Shop(GameObject root)
        {
            var counters = New("ShopCounters", root);
            Add<UITable>(counters);
            Add<GoldCounterShop>(Label("ShopEggs", counters).gameObject);
            Add<GoldCounterShop>(Label("ShopGold", counters).gameObject).IsGold = true;
            Add<EggsNormalCount>(Label("EggsNormalCount", counters).gameObject);
            Add<EggsGoldCount>(Label("EggsGoldCount", counters).gameObject);
            Add<UpdateTable>(counters);

            var grid = New("ShopGrid", root);
            Add<UIGridEx>(grid);
            var items = new[] {
                (500, SteamManager.Achievement.EGG_MASTER), (501, SteamManager.Achievement.SHARP_VISION),
                (502, SteamManager.Achievement.FAST_WALKER), (503, SteamManager.Achievement.JUMPER),
                (504, SteamManager.Achievement.HEAVY_HITTER), (505, SteamManager.Achievement.SCORE_COLLECTOR),
                (506, SteamManager.Achievement.SPRINTER), (507, SteamManager.Achievement.BRAWLER),
                (550, SteamManager.Achievement.EGGS_CONVERTER), (551, SteamManager.Achievement.EGGS_CONVERTER_SPEED),
                (552, SteamManager.Achievement.EGGS_CONVERTER_SUPER), (554, SteamManager.Achievement.WATER_CONTROL),
            };
            foreach (var (id, achievement) in items)
            {
                var row = New("Item" + id, grid);
                var buy = Button("ButtonShopBuy" + id, row, "Buy");
                var newItem = Label("New", row, "new");
                var prices = New("Prices", row);
                Add<UITable>(prices);
                var normEgg = New("NormEgg", prices);
                var labelNorm = Label("LabelNorm", prices);
                var goldEgg = New("GoldEgg", prices);
                var labelGold = Label("LabelGold", prices);
                var shop = Add<ButtonShopBuy>(buy);
                shop.ShopId = id;
                shop.achievement = achievement;
                shop.newItem = newItem;
                shop.NormEgg = normEgg;
                shop.labelNorm = labelNorm;
                shop.GoldEgg = goldEgg;
                shop.labelGold = labelGold;
            }
            var cancel = Button("ButtonBuyMenuCancel", root, "Back");
            Add<ButtonBuyMenuCancel>(cancel);
            // Cancel (Escape) clicks the shop's back button.
            Add<ButtonClickOnCommand>(root).button = Add<UIButtonKeys>(cancel);
            var update = Add<UpdateGrid>(grid);
            update.backButton = cancel;
        }

        // An NGUI button: collider, UIButton, and its caption as a child label.
        static GameObject Button(string name, GameObject parent, string caption)
        {
            var go = New(name, parent);
            Add<BoxCollider>(go);
            Add<UIButton>(go);
            Label("Label", go, caption);
            return go;
        }
    }
}
