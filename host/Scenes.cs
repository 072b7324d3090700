// The scenes and resources of the game's build, registered with the stand-in as the editor's build data would.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStub;

namespace Cosmobot.Host
{
    public static partial class Scenes
    {
        /// The first scene of the build: it holds InitialSettings.
        public const string First = "Init";

        public static void Register()
        {
            // The first scene builds a GameObject named InitialSettings whose SceneName is
            // "SplashScreen", the scene registered next. Game's constructor runs this builder
            // through Engine.LoadNow(Scenes.First).
            Engine.RegisterScene(First, () => Build.Go("InitialSettings").AddComponent<InitialSettings>().SceneName = "SplashScreen");
            Engine.RegisterScene("SplashScreen", SplashScreen);
            // The loading screen is not a scene but a resource at "Scene/LoadingScene", built by
            // LoadingScenePrefab, so Resources lookups of that path get this canvas.
            Resources.Register("Scene/LoadingScene", Engine.Asset(LoadingScenePrefab));
            RegisterLevels();
        }

        /// The camera and the EventSystem that each scene has.
        static void Basics()
        {
            // The "MainCamera" tag lets Camera.main find this camera, and z = -10 puts it in front
            // of objects at z 0.
            var cam = Build.Add<Camera>("Main Camera");
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 0, -10);
            Build.Add<EventSystem>("EventSystem");
        }

        static void SplashScreen()
        {
            Basics();
            var splash = Build.Go("SplashScreen").AddComponent<CosmobotSplashScreen>();
            // Paralax is a child of the splash object, while the Animator sits on the splash
            // object itself.
            splash.Paralax = Build.Go("Paralax", splash.transform).transform;
            splash.Animator = splash.gameObject.AddComponent<Animator>();
            Build.Text("Title", Build.Add<Canvas>("Canvas").transform, "COSMOBOT");
        }

        static GameObject LoadingScenePrefab()
        {
            var canvas = Build.Add<Canvas>("LoadingScene");
            var loading = canvas.gameObject.AddComponent<LoadingScene>();
            loading.Group = canvas.gameObject.AddComponent<CanvasGroup>();
            loading.Label = Build.Text("Label", canvas.transform);
            loading.Illu = Build.Add<Image>("Illu", canvas.transform);
            loading.Desc = Build.Text("Desc", canvas.transform);
            loading.LoadIndicator = Build.Add<Image>("LoadIndicator", canvas.transform).gameObject;
            // Three tips, each a description paired with a sprite named Tip01 to Tip03.
            loading.Datas = new List<LoadingData>
            {
                new LoadingData { Description = "Tap at the right moment to jump from planet to planet.", Illu = Build.Sprite("Tip01") },
                new LoadingData { Description = "Collect gold to buy upgrades in the shop.", Illu = Build.Sprite("Tip02") },
                new LoadingData { Description = "Fuel barrels keep your reactor going.", Illu = Build.Sprite("Tip03") },
            };
            // The canvas is the prefab's root, carrying LoadingScene, its CanvasGroup and all the
            // child widgets.
            return canvas.gameObject;
        }
    }
}
