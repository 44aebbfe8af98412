/*
 * Runs the splash scene: Awake sets up encryption, analytics and version porting, Start shows a
 * loading label, starts the server timer, asks for remote data and starts loading scene 1 straight
 * away. When the data arrives, an outdated version stops the handling; otherwise news and
 * promotions get their parts and social features are set up, with sign-in two seconds after the
 * game starts.
 */
using NordeVex.Encryption;
using NordeVex.News;
using NordeVex.Promotions;
using NordeVex.SocialUtils;
using NordeVex.Versions;
using Dorlezo.InGameTabs;
using Dorlezo.Managers;
using Dorlezo.Util;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Assets.Scripts.Command_and_Conquer;
using Assets.Scripts.Exceptions;
using Assets.Scripts.Utilities;

namespace Assets.Scripts
{
    public class SplashSceneManager : MonoBehaviour
    {
        private const string ENC_TOKEN = "ENC_TOKEN_PLACEHOLDER";
        [SerializeField]
        private Text m_display_text;
        public ForceUpdate m_version_check;
        public GameObject OutdatedVersion;
        public News m_news;
        public Promotions m_promotions;
        public RemoteDataLoader m_remoteData;
        
        /// <summary>
        /// Awake runs before any Start, so these registrations are in place before the scene load
        /// begins.
        /// </summary>
        void Awake()
        {
            Debug.Log("STARTING GAME");
            Encryption.SetToken(ENC_TOKEN);
            Analytics.RegisterAnalyticsProvider<GA_AnalyticsProvider>();
            NordeVex.Versions.VersionPorter.Register();

        }

        private void Start()
        {
            m_display_text.text = "Loading";

            // Started before the remote data request and scene load that follow in timeWait.
            ServerTimer.Instance.Init();

            timeWait();
        }

        private void timeWait()
        {
            m_remoteData.loadData(dataLoaded);

            GameManager.Log("=== Setting up sleep ===");
            //Keep device awake since we don't have any background process going
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            // The scene load starts at once, without waiting for dataLoaded.
            Transition();
        }

        private void dataLoaded(RemoteDataLoader.DataResponse data)
        {
            Debug.Log("Data loaded!");

            // With no response, data?.version passes null to the version check. A false result
            // returns before news, promotions and social setup.
            if (!m_version_check.receiveData(data?.version))
            {
                Debug.Log("Version outdated D:");

                // Outdated version
                return;
            }

            m_news.receiveData(data?.news);

            m_promotions.receiveData(data?.sales);

            SocialWrapper.Init();
            // Sign-in is deferred until the game starts, then delayed a further 2 seconds by
            // PermaTime.
            GameManager.OnGameStart += () => PermaTime.SetTimer(2f, SocialTimer);
        }

        private void SocialTimer()
        {
            SocialWrapper.Authenticate(authCallback);
        }

        void authCallback(bool success)
        {
            GameManager.Log("=== Social Authentication {0} ===", success ? "Success" : "Failed");
            GameManager.Log("=== Initializing Store ===");

            if (success)
            {
                GameManager.Log("User Info. ID: {0}, UserName: {1}, State: {2}",
                    Social.localUser.id,
                    Social.localUser.userName,
                    Social.localUser.state);
            }
        }

        void Transition()
        {
            Debug.Log("Loading level");
            // Loads the scene at build index 1 in the background and activates it as soon as it is
            // ready.
            SceneManager.LoadSceneAsync(1).allowSceneActivation = true;
        }
    }
}
