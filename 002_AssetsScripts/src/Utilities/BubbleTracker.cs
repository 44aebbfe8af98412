/*
 * Reports a bubble's Shown and Clicked analytics events once each, and again only after the server
 * date changes. The two flags and the time of the last save are kept in PlayerPrefs under keys
 * built from the bubble name. loadData reads them once, and checkDate clears the flags when the
 * last check falls on an earlier date, both on each Shown and on every day rollover.
 */
using System;
using Dorlezo.Timing;
using Dorlezo.Util;
using UnityEngine;
using Time = Dorlezo.Timing.Time;
using BubbleAction = Dorlezo.Util.Analytics.BubbleAction;

namespace Assets.Scripts.Utilities
{
    public class BubbleTracker : MonoBehaviour
    {
        private bool m_shown;
        private bool m_clicked;
        [SerializeField] private string m_bubble_name;
        private DateTime m_last_check;
        private bool m_data_loaded;

        private void Awake()
        {
            Time.DayRollover.StrippedEvent += checkDate;
        }

        public void Clear()
        {
            m_shown = false;
            m_clicked = false;
            m_last_check = DateTime.MinValue;
        }

        public void Shown()
        {
            loadData();
            checkDate();
            reportStatus(ref m_shown, BubbleAction.Shown);
        }

        public void Clicked()
        {
            // A click also counts as a show, so Shown is reported first if it has not been.
            reportStatus(ref m_shown, BubbleAction.Shown);
            reportStatus(ref m_clicked, BubbleAction.Clicked);
        }

        private void reportStatus(ref bool active, BubbleAction action)
        {
            // Only the first change from false to true reports and saves; later calls do nothing.
            if (!active)
            {
                active = true;
                Analytics.Instance.BubbleEvent(m_bubble_name, action);
                save();
            }
        }

        private void loadData()
        {
            if (m_data_loaded) return;
            m_last_check = DateTime.Parse(PlayerPrefs.GetString(
                $"{m_bubble_name}:last_check", Time.ServerNow.ToString()));
            m_shown = PlayerPrefs.GetInt(
                          $"{m_bubble_name}:{BubbleAction.Shown.ToString()}", 0) == 1;
            m_clicked = PlayerPrefs.GetInt(
                            $"{m_bubble_name}:{BubbleAction.Clicked.ToString()}", 0) == 1;
            m_data_loaded = true;
            checkDate();
        }

        private void checkDate()
        {
            if (m_last_check >= Time.ServerNow) return;
            // Example: the last check is 23:50 and now is 00:10 the next day. The dates differ, so
            // both flags clear and the next Shown reports again.
            if (m_last_check.Date < Time.ServerNow.Date)
            {
                m_shown = false;
                m_clicked = false;
            }
        }

        private void save()
        {
            PlayerPrefs.SetInt(
                $"{m_bubble_name}:{BubbleAction.Shown.ToString()}", m_shown ? 1 : 0);
            PlayerPrefs.SetInt(
                $"{m_bubble_name}:{BubbleAction.Clicked.ToString()}", m_clicked ? 1 : 0);
            m_last_check = Time.ServerNow;
            PlayerPrefs.SetString(
                $"{m_bubble_name}:last_check",
                m_last_check.ToString());
        }
    }

}
