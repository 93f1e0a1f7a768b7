/*
 * Hangar bottom-bar screen that owns three extra panels and the fight, shop and map buttons. Init
 * loads the PlayerBar, CasePanel and RightBar prefabs from Resources, initialises them and adds
 * them to animatorHolders. Each show and hide variant forwards to those panels, then to the base
 * screen, and then calls ShowQQ or HideQQ on the plugin. Show also moves the hangar camera and
 * fills the labels for the map selected in LoadParams.
 */
using Default;
using Game;
using Hangar.MapsScreen;
using System;
using System.Collections.Generic;
using Dordevel;
using Dordevel.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Hangar
{
    public class BottomBar : AbstractScreen
    {
        [SerializeField]
        private Text mapName;

        [SerializeField]
        private Text mapLabel;

        [SerializeField]
        private Image mapTypeIcon;

        [SerializeField]
        private Text mapTypeName;

        private PlayerBar playerBar = null;

        private CasePanel.CasePanel casePanel = null;

        private RightBar rightBar = null;

        private HangarCamera hangarCamera = null;

        /// <summary>
        /// Filled only when a panel is first created, so calling Init again adds no duplicates.
        /// </summary>
        List<AnimatorHolder> animatorHolders = new List<AnimatorHolder>();

        public void Fight()
        {
            SoundManager.PlayClick();

            StartFight();
        }

        /// <summary>
        /// Logs in through the plugin and generates teams. It then loads the selected map's scene
        /// and logs battle_start with the map and selected unit names.
        /// </summary>
        public void StartFight()
        {
            DordevelLocator.getPlugin().Login();

            TeamsInfo.GenerateTeams();
            LoadLevel.Show(Data.MapList.GetMap(LoadParams.MapId).SceneName, true);
            Amplitude.Instance.logEvent("battle_start", new Dictionary<string, object>()
            {
                { "map", Data.MapList.GetMap(LoadParams.MapId).Name },
                { "unit", PlayerInfo.Units.SelectedUnit.Name }
            });
        }

        /// <summary>
        /// Only records the click; it opens no screen.
        /// </summary>
        public void Shop()
        {
            Amplitude.Instance.logEvent("shop_click");
        }

        public void Maps()
        {
            ScreenController.Show<MapsScreen.MapsScreen>();
            SoundManager.PlayClick();
            Amplitude.Instance.logEvent("maps_click");
        }

        public override void Init()
        {
            base.Init();
            
            if (playerBar == null)
            {
                playerBar = Instantiate(Resources.Load<PlayerBar>("PlayerBar"));
                playerBar.Init();
                animatorHolders.Add(playerBar);
            }

            if (casePanel == null)
            {
                casePanel = Instantiate(Resources.Load<CasePanel.CasePanel>("CasePanel"));
                casePanel.Init();
                animatorHolders.Add(casePanel);
            }

            if (rightBar == null)
            {
                rightBar = Instantiate(Resources.Load<RightBar>("RightBar"));
                rightBar.Init();
                animatorHolders.Add(rightBar);
            }
        }

        public override void Show(object[] args = null)
        {
            if (args != null && args.Length > 0)
            {
                // An optional first argument supplies the camera. Anything that is not a
                // HangarCamera yields null and falls back to a scene search.
                hangarCamera = args[0] as HangarCamera;
            }

            for (int i = 0; i < animatorHolders.Count; i++)
            {
                animatorHolders[i].Show();
            }

            if (hangarCamera == null)
            {
                // A camera found here stays in the field for later shows.
                hangarCamera = FindObjectOfType<HangarCamera>();
            }

            if (hangarCamera != null)
            {
                hangarCamera.MovePosition(HangarCamera.CameraPositionType.HalfRight);
            }

            var map = Data.MapList.GetMap(LoadParams.MapId);
            // Map name and type text are localization keys resolved through Localizator. The map
            // label gets a colon appended.
            mapName.text = Localizator.s(map.Name);
            mapLabel.text = Localizator.s("map") + ":";
            mapTypeIcon.sprite = Data.MapList.GetMapTypeIcon(map.Type);
            // mapTypeName may be left unassigned; the other three map fields are used without a
            // check.
            if (mapTypeName)
            {
                mapTypeName.text = Localizator.s(map.Type.ToString());
            }

            // The base screen is shown only after the panels and labels are set.
            base.Show(args);

            DordevelLocator.getPlugin().ShowQQ();
        }

        public override void Hide(Action onHideCallback)
        {
            for (int i = 0; i < animatorHolders.Count; i++)
            {
                animatorHolders[i].Hide();
            }

            base.Hide(onHideCallback);
            DordevelLocator.getPlugin().HideQQ();
        }

        public override void InstantShow()
        {
            for (int i = 0; i < animatorHolders.Count; i++)
            {
                animatorHolders[i].InstantShow();
            }

            base.InstantShow();
            DordevelLocator.getPlugin().ShowQQ();
        }

        public override void InstantHide()
        {
            for (int i = 0; i < animatorHolders.Count; i++)
            {
                animatorHolders[i].InstantHide();
            }

            base.InstantHide();
            DordevelLocator.getPlugin().HideQQ();
        }
    }
}
