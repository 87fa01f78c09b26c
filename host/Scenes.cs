using System.Linq;
using RENDATIA;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using static Host.Build;

namespace Host
{
    /// <summary>
    /// What each scene of the build holds, made in code: the game's components on objects named as
    /// the code looks them up, their fields set as the scene files would, art and sounds blank.
    /// </summary>
    public static class Scenes
    {
        public static void Register()
        {
            SceneManager.Register(0, "Loader", Loader);
            SceneManager.Register(1, "Welcome", Welcome);
            SceneManager.Register(2, "History", () => Story("lbl_history", 5));
            SceneManager.Register(3, "Ship", Ship);
            SceneManager.Register(4, "EndTrip", EndTrip);
            SceneManager.Register(5, "ThreeShips", () => Story("lbl_three_ships", 3));
        }

        static GameObject Canvas()
        {
            Obj("EventSystem").AddComponent<EventSystem>();
            var canvas = Obj("Canvas");
            Rect(canvas, 1080, 1920);
            return canvas;
        }

        static Camera MainCamera()
        {
            var camera = Obj("Main Camera");
            camera.tag = "MainCamera";
            return camera.AddComponent<Camera>();
        }

        static void Loader()
        {
            var canvas = Canvas();
            Add<AudioManager>(Obj("AudioManager"), ("clips", new[] { Clip("buttonclick", 0.2f), Clip("clickHuman", 0.3f), Clip("afterburner", 30f) }));
            var barText = Tmp("TextBar", canvas);
            var bar = Add<TextBar>(barText.gameObject, ("text", barText));
            var circle = Obj("RotationCircle", canvas).AddComponent<Image>();
            var title = Text("DreamflyText", canvas, "", "lbl_dreamfly");
            global::Loader loader = null;
            var button = Button("ButtonDreamfly", canvas, () => loader.Continue(), "btn_continue");
            loader = Add<global::Loader>(Obj("Loader"), ("textBar", bar), ("rotationCircle", circle), ("dreamflyText", title.gameObject), ("buttonDreamfly", button.gameObject));
            Add<LoadScreenManager>(Obj("LoadScreenManager"));
            var setter = Obj("TargetSceneSetter").AddComponent<TargetSceneSetter>();
            setter.TargetIDScene = 2;
            setter.IsDefault = false;
            var common1 = Common1(canvas);
            Add<UIManager>(Obj("UIManager"), ("WindowCommon1", common1));
            Add<RENDATIA_WindowManager>(Obj("WindowManager"), ("windows", new[] { common1.gameObject }));
            Obj("CheatManager").AddComponent<CheatManager>();
        }

        static void Story(string key, int next)
        {
            var canvas = Canvas();
            Text("StoryText", canvas, "", key);
            var screen = Add<SimpleScreen>(Obj("SimpleScreen"), ("idNextLevel", next));
            Button("Next", canvas, screen.Next, "btn_next");
            Obj("CheatManager").AddComponent<CheatManager>();
        }

        static void Welcome()
        {
            MainCamera();
            var canvas = Canvas();
            var fade = Obj("Fade", canvas).AddComponent<Image>();
            Add<FadeScreen>(Obj("FadeScreen"), ("fadeImage", fade));
            var ship = Obj("Ship");
            var mesh = ship.AddComponent<MeshRenderer>();
            var colors = Add<TestColorShip>(ship, ("meshRenderer", mesh));
            ship.AddComponent<Ship3DButtonHandler>();
            ship.AddComponent<ShipController3D>();
            var toolbar = Obj("ColorToolbar", canvas);
            foreach (var (name, action) in new (string, UnityEngine.Events.UnityAction)[] {
                ("Purple", colors.Purple), ("Blue", colors.Blue), ("Green", colors.Green), ("White", colors.White),
                ("Red", colors.Red), ("Orange", colors.Orange), ("Yellow", colors.Yellow) })
                Button("Color" + name, toolbar, action);
            Add<WelcomeScreenInit>(Obj("WelcomeScreenInit"), ("toolBar", toolbar));
            Add<RotationImage>(Obj("Planet"), ("zSpeed", 10f));
            var stars = Obj("Stars", canvas);
            stars.AddComponent<RawImage>();
            var starController = stars.AddComponent<StarBackgroundController>();
            Add<Enviroment3DController>(Obj("Enviroment3D"), ("baseStarBackgroundController", starController),
                ("fireParticles", new[] { Particles("EngineFireLeft", ship), Particles("EngineFireRight", ship) }),
                ("bobbingParts", new[] { new FireShipController.BobbingPart { GO = ship } }));
            Obj("CheatManager").AddComponent<CheatManager>();
        }

        static readonly (string name, string group, string question, string[] calls, bool listed, bool skippable, bool manual, int path)[] Figures =
        {
            ("Figure_Family", "lbl_group_family", "lbl_question_family", new[] { "lbl_call_family_1", "lbl_call_family_2" }, true, false, true, 1),
            ("Figure_Friends", "lbl_group_friends", "lbl_question_friends", new[] { "lbl_call_friends_1" }, true, true, true, 2),
            ("Figure_Mentor", "lbl_group_mentor", "lbl_question_mentor", new[] { "lbl_call_mentor_1" }, false, false, true, 3),
            ("Figure_Supporter", "lbl_group_supporter", "lbl_question_supporter", new[] { "lbl_call_supporter_1" }, false, true, true, 4),
            ("Figure_Money", "lbl_group_money", "lbl_group_money", new[] { "lbl_call_money_1" }, false, true, false, 5),
        };

        static void Ship()
        {
            var camera = MainCamera();
            var blur = camera.gameObject.AddComponent<Blur>();
            blur.enabled = false;
            var canvas = Canvas();
            // Made first, so that ShipScreenInit starts before the controllers that read what it loads.
            var init = Obj("ShipScreenInit");
            Add<EffectsManager>(Obj("EffectsManager"), ("blur", blur));
            Add<FadeScreen>(Obj("FadeScreen"), ("fadeImage", Obj("Fade", canvas, false).AddComponent<Image>()));
            Add<ShipController>(Obj("ShipController"), ("fuel", 50f));
            Obj("DateTimeController").AddComponent<DateTimeController>();

            // Pipes: one path a figure (oxygen) and one for the fuel tank.
            var pipes = Obj("Pipes");
            var paths = Figures.Select(f => f.path).Append(10).Select(uid =>
            {
                var path = Obj("Path" + uid, pipes);
                var segments = Enumerable.Range(0, 2).Select(i =>
                {
                    var segment = Obj("Path" + uid + "_Segment" + i, path);
                    segment.AddComponent<Animator>();
                    return segment.AddComponent<PipeSegment>();
                }).ToArray();
                var p = Add<PipePath>(path, ("pipeSegments", segments));
                p.UIDPath = uid;
                return p;
            }).ToArray();
            Add<PathPipeController>(Obj("PathPipeController"), ("pipePaths", paths));

            var gaugeSprites = Enumerable.Range(0, 5).Select(i => Blank("gauge_" + i)).ToArray();
            SpriteProgressBarController Gauge(string name)
            {
                var go = Obj(name);
                go.AddComponent<SpriteRenderer>();
                return Add<SpriteProgressBarController>(go, ("sprites", gaugeSprites));
            }
            Add<ShipTanksController>(Obj("ShipTanksController"), ("fuelBar", Gauge("FuelGauge")), ("o2Bar", Gauge("O2Gauge")));

            var shipBody = Obj("ShipBody");
            var stars = Obj("Stars", canvas);
            stars.AddComponent<RawImage>();
            stars.AddComponent<StarBackgroundController>();
            var starsNew = Obj("StarsNew", canvas).AddComponent<StarBackgroundControllerNew>();
            Add<FireShipController>(Obj("FireShipController"), ("fireParticles", new[] { Particles("FlameLeft", shipBody), Particles("FlameRight", shipBody) }),
                ("baseStarBackgroundController", starsNew), ("bobbingParts", new[] { new FireShipController.BobbingPart { GO = shipBody } }));
            Obj("Ship3DModel", shipBody).AddComponent<ShipTransit3dModel>();

            // Windows, closed, under the canvas.
            var ui = Obj("UIManager").AddComponent<UIManager>();
            ui.WindowCommon1 = Common1(canvas);
            ui.WindowCommon2 = Common2(canvas);
            ui.WindowAdd = WindowAdd(canvas);
            ui.WindowCall = WindowCall(canvas);
            ui.WindowCreateDream = WindowCreateDream(canvas);
            ui.WindowStartFill = Window<WindowStartFill>(canvas, "WindowStartFill");
            Text("StartFillText", ui.WindowStartFill.gameObject, "", "lbl_start_fill");
            Button("StartFillNext", ui.WindowStartFill.gameObject, ui.WindowStartFill.Next, "btn_next");
            ui.WindowCaptainInfo = WindowCaptainInfo(canvas);
            ui.WindowFeedback = WindowFeedback(canvas);
            ui.WindowPopUpInputField = WindowPopUp(canvas);
            ui.WindowCommunication = WindowCommunication(canvas);
            var monetization = Window<WindowMonetizationConditions>(canvas, "WindowMonetizationConditions");
            Button("MonetizationBuy", monetization.gameObject, monetization.Buy);
            Button("MonetizationClose", monetization.gameObject, monetization.Close);
            var privacyWindow = Obj("WindowPrivacyPolicy", canvas, false);
            var scroll = Obj("PrivacyScroll", privacyWindow).AddComponent<ScrollRect>();
            var privacy = Add<WindowPrivacyPolicy>(privacyWindow, ("_rect", scroll));
            Button("PrivacyClose", privacyWindow, privacy.Close);

            // Crew figures, the main figure and the ship's parts.
            var crew = Obj("Crew");
            HumanFigure money = null;
            var figures = Figures.Select(f =>
            {
                var go = Obj(f.name, crew);
                go.AddComponent<SpriteRenderer>().sprite = Blank(f.name);
                var figure = Add<HumanFigure>(go, ("UIDPath", f.path), ("whiteParticle", Particles(f.name + "_Pulse", go)), ("blueParticle", Particles(f.name + "_Selected", go)));
                figure.NameGroup = f.group;
                figure.NameQuestion = f.question;
                figure.Calls = f.calls;
                figure.Placeholder = "placeholder_name";
                figure.CanBeListed = f.listed;
                figure.CanBeSkipped = f.skippable;
                figure.CanBeFilledManual = f.manual;
                figure.OnlyRead = !f.manual;
                Add<HumanFigureCallback>(go, ("onFilledHumanFigure", new UnityEngine.Events.UnityEvent()), ("onSkippedHumanFigure", new UnityEngine.Events.UnityEvent()));
                if (!f.manual) money = figure;
                return figure;
            }).ToArray();
            var main = Obj("MainFigure", crew);
            Add<MainHumanFigure>(main, ("nameGroup", "lbl_main_figure"), ("whiteParticle", Particles("MainFigure_Pulse", main)), ("blueParticle", Particles("MainFigure_Selected", main)));

            var parts = Obj("ShipParts");
            ButtonShip Part(string name, ShipTankType type, int uid, string title, string window, UnityEngine.Events.UnityAction onUse)
            {
                var go = Obj(name, parts);
                return Add<ButtonShip>(go, ("uidPath", uid), ("type", type), ("titleButton", title), ("shortNameWindow", window),
                    ("titleWindow", "lbl_fuel_title"), ("messageWindow", "lbl_fuel_message"),
                    ("eventOnUse", onUse == null ? new UnityEngine.Events.UnityEvent() : Event(onUse)),
                    ("whiteParticles", Particles(name + "_Pulse", go)), ("blueParticles", Particles(name + "_Selected", go)));
            }
            var buttons = new[]
            {
                Part("Part_FuelTank", ShipTankType.Fuel, 10, "lbl_fuel_tank", "WindowCommon1", null),
                Part("Part_Captain", ShipTankType.None, 0, "lbl_captain", "WindowCaptainInfo", ui.WindowCaptainInfo.Init),
                Part("Part_Team", ShipTankType.None, 0, "lbl_team", "WindowTeam", null),
                Part("Part_Radio", ShipTankType.None, 0, "lbl_radio", "WindowCommunication", ui.WindowCommunication.Init),
            };
            var team = WindowTeam(canvas, figures);
            Set(buttons[2], "eventOnUse", Event(team.Init));

            Add<Overseer>(Obj("Overseer"), ("humans", figures), ("buttons", buttons), ("moneyHuman", money));

            var panel = Obj("SelectionTitle", canvas, false);
            SelectorController selector = null;
            panel.AddComponent<Button>().onClick.AddListener(() => selector.Use());
            selector = Add<SelectorController>(Obj("SelectorController"), ("titlePanel", panel), ("titleText", Text("SelectionTitleText", panel)));

            var dreamPanel = Obj("DreamPanel", canvas);
            Add<ShipScreenInit>(init, ("saveObjects", figures), ("textDream", Text("DreamText", dreamPanel)));
            var dreamButton = Obj("ButtonDreamfly", canvas);
            var dreamfly = Add<ButtonDreamfly>(dreamButton, ("spriteOn", Blank("dream_on")), ("spriteOff", Blank("dream_off")), ("image", dreamButton.AddComponent<Image>()));
            dreamButton.AddComponent<Button>().onClick.AddListener(dreamfly.Click);

            // The cheat console.
            var console = Obj("CheatConsole", canvas, false);
            var content = Obj("ConsoleContent", Obj("ConsolePanel", console));
            Add<GarvotoLibrary.UIConsole>(content, ("output", content.AddComponent<Text>()));
            CheatManager cheats = null;
            var vip = Button("ConsoleVip", console, () => cheats.SwitchVip());
            cheats = Add<CheatManager>(Obj("CheatManager"), ("console", console), ("btnUnlockVip", vip));
            Button("ConsoleToggle", canvas, cheats.OpenHideConsole);

            Add<RENDATIA_WindowManager>(Obj("WindowManager"), ("windows", canvas.transform.Cast<Transform>().Select(t => t.gameObject).Where(g => g.name.StartsWith("Window")).ToArray()));
        }

        static void EndTrip()
        {
            var camera = MainCamera();
            var canvas = Canvas();
            var common2 = Common2(canvas);
            Add<UIManager>(Obj("UIManager"), ("WindowCommon2", common2));
            var postWindow = Obj("WindowVkPost", canvas, false);
            var message = Input("VkPostMessage", postWindow);
            Validated(message);
            message.gameObject.AddComponent<AutoSubmitInputField>();
            var post = Add<WindowVkPost>(postWindow, ("inputFieldMessage", message));
            Button("VkPostSend", postWindow, post.Send);
            Button("VkPostClose", postWindow, post.Hide);
            Add<RENDATIA_WindowManager>(Obj("WindowManager"), ("windows", new[] { common2.gameObject, postWindow }));

            var buttons = Obj("EndTripButtons", canvas);
            var end = Add<EndTripScreenController>(Obj("EndTripScreenController"),
                ("preloaderShadow", Obj("PreloaderShadow", canvas, false)), ("sharingShadow", Obj("SharingShadow", canvas, false)),
                ("objectsNotShare", new[] { buttons }));
            end.dateTimeText = Tmp("DateText", canvas);
            end.nameDreamText = Tmp("DreamNameText", canvas);
            end.Cam = camera;
            Button("NewDream", buttons, end.CreateNewDream);
            Button("Close", buttons, end.Close);
            Button("ShareVK", buttons, end.ShareVK);
            Button("ShareFB", buttons, end.ShareFB);
            Obj("CheatManager").AddComponent<CheatManager>();
        }

        static T Window<T>(GameObject canvas, string name) where T : Component => Obj(name, canvas, false).AddComponent<T>();

        static WindowCommon1 Common1(GameObject canvas)
        {
            var w = Window<WindowCommon1>(canvas, "WindowCommon1");
            Set(w, "title", Text("Common1Title", w.gameObject));
            Set(w, "description", Text("Common1Text", w.gameObject));
            var button = Button("Common1Button", w.gameObject, w.Button1Click);
            Set(w, "buttonText", Text("Common1ButtonText", button.gameObject));
            return w;
        }

        static WindowCommon2 Common2(GameObject canvas)
        {
            var w = Window<WindowCommon2>(canvas, "WindowCommon2");
            Set(w, "title", Text("Common2Title", w.gameObject));
            Set(w, "description", Text("Common2Text", w.gameObject));
            var button = Button("Common2Button", w.gameObject, w.Button1Click);
            Set(w, "buttonText", Text("Common2ButtonText", button.gameObject));
            Button("Common2Close", w.gameObject, w.ButtonClose);
            return w;
        }

        static WindowAdd WindowAdd(GameObject canvas)
        {
            var w = Window<WindowAdd>(canvas, "WindowAdd");
            var go = w.gameObject;
            var scroll = Obj("AddScroll", go);
            var rows = Enumerable.Range(0, 10).Select(i =>
            {
                var row = Custom("AddRow" + i, scroll, "placeholder_name", true);
                Add<PeopleInput>(row.gameObject, ("blacklight", Obj("AddRow" + i + "Light", row.gameObject)));
                return row;
            }).ToArray();
            var addMore = Button("AddMore", go, w.AddMore);
            Set(w, "scrollbar", Obj("AddScrollbar", go).AddComponent<Scrollbar>());
            Set(w, "scrollrect", scroll.AddComponent<ScrollRect>());
            Set(w, "nameQuestion", Tmp("AddQuestion", go));
            Set(w, "nameFigure", Text("AddFigureName", go));
            Set(w, "call", Tmp("AddCall", go));
            Set(w, "buttonAddMore", addMore);
            Set(w, "textAddMore", Tmp("AddMoreText", addMore.gameObject, "btn_add_more"));
            Set(w, "peopleNameInputFields", rows);
            w.CallbackAdd = new UnityEngine.Events.UnityEvent();
            Button("AddDone", go, w.Add, "btn_add");
            return w;
        }

        static WindowCall WindowCall(GameObject canvas)
        {
            var w = Window<WindowCall>(canvas, "WindowCall");
            var go = w.gameObject;
            var carousel = Obj("CallCarousel", go);
            var buttons = Enumerable.Range(0, 5).Select(i =>
            {
                var b = Obj("HumanButton" + i, carousel).AddComponent<ButtonHuman>();
                Tmp("HumanButton" + i + "Initial", b.gameObject);
                b.gameObject.AddComponent<Button>().onClick.AddListener(() => w.Select(b));
                return b;
            }).ToArray();
            Set(w, "humanButtons", buttons);
            Set(w, "nameHumanText", Tmp("CallHumanName", go));
            Set(w, "callText", Tmp("CallText", go));
            Set(w, "buttonAdd", Button("CallAddMore", go, w.AddMore).gameObject);
            Set(w, "buttonEdit", Button("CallEdit", go, w.EditName).gameObject);
            Set(w, "buttonPencil", Button("CallPencil", go, w.RenameSelected).gameObject);
            Button("CallClose", go, w.Hide);
            return w;
        }

        static WindowCreateDream WindowCreateDream(GameObject canvas)
        {
            var w = Window<WindowCreateDream>(canvas, "WindowCreateDream");
            var go = w.gameObject;
            var avatar = Obj("Avatar", go).AddComponent<Image>();
            Rect(avatar.gameObject, 300, 300);
            Add<AutoScalerAvatar>(Obj("AvatarScaler", go), ("auto", true), ("targetImage", avatar));
            Set(w, "inputNameDream", Custom("DreamName", go, "lbl_dreamfly"));
            Set(w, "inputName", Custom("CaptainName", go, "placeholder_name"));
            Set(w, "avatar", avatar);
            Button("DreamNext", go, w.Next, "btn_next");
            Button("DreamPhoto", go, w.LoadPhoto);
            return w;
        }

        static WindowCaptainInfo WindowCaptainInfo(GameObject canvas)
        {
            var w = Window<WindowCaptainInfo>(canvas, "WindowCaptainInfo");
            var go = w.gameObject;
            Set(w, "dreamName", Text("CaptainDream", go));
            Set(w, "userName", Custom("CaptainUserName", go, "placeholder_name"));
            Set(w, "avatarUser", Obj("CaptainAvatar", go).AddComponent<Image>());
            Set(w, "buttonEndTrip", Button("CaptainEndTrip", go, w.EndTrip));
            Button("CaptainClose", go, w.Hide);
            return w;
        }

        static WindowFeedback WindowFeedback(GameObject canvas)
        {
            var w = Window<WindowFeedback>(canvas, "WindowFeedback");
            var go = w.gameObject;
            var email = Input("FeedbackEmail", go);
            Validated(email);
            var message = Input("FeedbackMessage", go);
            Validated(message);
            message.gameObject.AddComponent<AutoSubmitInputField>();
            Set(w, "captainName", Text("FeedbackCaptain", go));
            Set(w, "inputFieldEmail", email);
            Set(w, "inputFieldMessage", message);
            Button("FeedbackSend", go, w.Send);
            Button("FeedbackClose", go, w.Hide);
            return w;
        }

        static WindowPopUpInputField WindowPopUp(GameObject canvas)
        {
            var w = Window<WindowPopUpInputField>(canvas, "WindowPopUpInputField");
            var go = w.gameObject;
            var input = Input("PopUpInput", go);
            Validated(input);
            Set(w, "titleText", Tmp("PopUpTitle", go));
            Set(w, "placeHolderText", (Text)input.placeholder);
            Set(w, "inputField", input);
            var done = Button("PopUpDone", go, w.Done);
            Set(w, "buttonText", Tmp("PopUpDoneText", done.gameObject));
            return w;
        }

        static WindowCommunication WindowCommunication(GameObject canvas)
        {
            var w = Window<WindowCommunication>(canvas, "WindowCommunication");
            var go = w.gameObject;
            Set(w, "scrollElements", Enumerable.Range(0, 3).Select(i => Obj("SettingsRow" + i, go).AddComponent<LayoutElement>()).ToArray());
            UICustomCheckbox Check(string name, UnityEngine.Events.UnityAction<UICustomCheckbox> handler)
            {
                var box = Obj(name, go);
                var e = new UICustomCheckbox.CheckboxEvent();
                e.AddListener(handler);
                return Add<UICustomCheckbox>(box, ("checkMark", Obj(name + "Mark", box)), ("onValueChanged", e));
            }
            Set(w, "checkboxNotifications", Check("CheckNotifications", w.OnChangeNotificationEnable));
            Set(w, "checkboxSound", Check("CheckSound", w.OnChangeSoundsEnable));
            Button("SettingsFeedback", go, w.OpenWindowCall);
            Button("SettingsColor", go, w.SelectColor);
            Button("SettingsShare", go, w.ShareDream);
            Button("SettingsMonetization", go, w.MonetizationConditions);
            Button("SettingsPrivacy", go, w.PrivacyPolicyConditions);
            Button("SettingsRestore", go, w.RestoreProducts);
            Button("SettingsClose", go, w.Hide);
            return w;
        }

        static WindowTeam WindowTeam(GameObject canvas, HumanFigure[] figures)
        {
            var w = Window<WindowTeam>(canvas, "WindowTeam");
            var go = w.gameObject;
            var shapes = figures.Select(f => Obj("TeamShape_" + f.name, go, false)).ToList();
            var teamButtons = figures.Select((f, i) =>
            {
                var b = Add<HumanButtonTeam>(Obj("Team_" + f.name, go, false), ("shape", shapes[i]));
                b.figure = f;
                b.gameObject.AddComponent<LayoutElement>();
                b.gameObject.AddComponent<Button>().onClick.AddListener(b.Click);
                return (BaseButtonTeam)b;
            }).ToList();
            var dreamShape = Obj("TeamShape_Dream", go, false);
            shapes.Add(dreamShape);
            var dream = Add<SimpleButtonTeam>(Obj("Team_Dream", go, false), ("shape", dreamShape), ("onClick", Event(w.OpenDreamWindow)));
            dream.gameObject.AddComponent<LayoutElement>();
            dream.gameObject.AddComponent<Button>().onClick.AddListener(dream.Click);
            teamButtons.Add(dream);
            Set(w, "buttonsTeam", teamButtons.ToArray());
            Set(w, "shapes", shapes.Select(s => s.AddComponent<LayoutElement>()).ToArray());
            Button("TeamClose", go, w.Close);
            return w;
        }
    }
}
