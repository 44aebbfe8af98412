/*
 * Keeps the latest news story from remote data and remembers in PlayerPrefs whether the player
 * dismissed it. receiveData stores the story and compares its id with the saved one to decide
 * whether an earlier dismissal still applies. It then saves and raises StoryLoaded. DismissNews
 * marks the current story dismissed and saves.
 */
using System;
using Dorlezo.Util.LitJson;
using UnityEngine;
using SerializeField = UnityEngine.SerializeField;

namespace NordeVex.News
{
	public class News : MonoBehaviour
	{
		private const string NEWS_KEY = "LatestNews";
		private const string DISMISSED_KEY = "NewsDimissed";

		[SerializeField]
		private bool EditorTesting;

		public static bool HasStory { get { return Story != null; } }
		public static Story Story { get; private set; }
		public static bool Dismissed { get; private set; }
		public static News Instance { get; private set; }

		public Action<Story> StoryLoaded;

		private void Awake()
		{
			// The first instance stays the static Instance; nothing here keeps it across scene
			// loads.
			if (Instance != null) return;
			Instance = this;
		}

		private Story LoadLastStory()
		{
			string json = PlayerPrefs.GetString(NEWS_KEY, null);
			Dismissed = PlayerPrefs.GetInt(DISMISSED_KEY, 0) == 1;
			if (string.IsNullOrEmpty(json)) return null;
			return JsonMapper.ToObject<Story>(json);
		}

		private void SaveStory(Story story)
		{
			if (Story != null)
			{
				string json = JsonMapper.ToJson(story);
				PlayerPrefs.SetString(NEWS_KEY, json);
			}
			PlayerPrefs.SetInt(DISMISSED_KEY, Dismissed ? 1 : 0);
			PlayerPrefs.Save();
		}

		public void DismissNews()
		{
			Dismissed = true;
			SaveStory(Story);
		}


		public void receiveData(Story story)
		{
			// A null story wipes both saved keys, while the static Story keeps whatever it held
			// before.
			if (story == null)
			{
				PlayerPrefs.DeleteKey(NEWS_KEY);
				PlayerPrefs.DeleteKey(DISMISSED_KEY);
				PlayerPrefs.Save();
				return;
			}

			Story = story;
			Story lastStory = LoadLastStory();
			// A new id clears the dismissal: if stored story 4 was dismissed, receiving id 4 keeps
			// it dismissed, while receiving id 5 shows it again.
			if (lastStory == null || Story.id != lastStory.id)
			{
				Dismissed = false;
			}

			SaveStory(Story);

			if (Story != null && StoryLoaded != null)
			{
				StoryLoaded(Story);
			}
		}
	}

	public class Story
	{
		public int id;
		public bool force_open;
		public bool dismissible;

		public string title;
		public string text;
	}


}
