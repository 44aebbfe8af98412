/*
 * Lightbox that shows the current news story's title and text. The button reads Dismiss or Close
 * depending on the story. On close, the bubble comes back unless the story is dismissible and
 * already dismissed. Dismiss calls DismissNews only for a dismissible story.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Bubbles;
using UnityEngine.Events;
using NordeVex.News;

namespace Assets.Scripts.Lightbox.Objects{
    public class NewsMenu : LightboxObject {

		private const string DISMISS = "Dismiss";
		private const string CLOSE = "Close";

		[SerializeField]
		private Button m_dismiss_button;

		[SerializeField]
		private Text m_button_text;

		[SerializeField]
		private Text m_title;

		[SerializeField]
		private HyperText m_text;
        
        [SerializeField]
        private Bubble m_bubble;

		private News m_news;


		protected override void opening()
		{
			base.opening();
            m_bubble.Hide();
            
			if(NordeVex.News.News.HasStory)
			{
				m_title.text = NordeVex.News.News.Story.title;
				m_text.text = NordeVex.News.News.Story.text;

				if(NordeVex.News.News.Story.dismissible){
					// Dismissible stories get the Dismiss label; the others get Close.
					m_button_text.text = DISMISS;
				}else{
					m_button_text.text = CLOSE;
				}
			}
		}

		protected override void closing ()
		{
			base.closing ();

			if(NordeVex.News.News.HasStory)
			{
				// A dismissible story that is already dismissed leaves the bubble hidden.
				if(NordeVex.News.News.Story.dismissible && NordeVex.News.News.Dismissed) return;

                m_bubble.Show();
			}
		}
		
		protected override void Start ()
		{
			base.Start ();
			
			m_news = News.Instance;
			m_news.StoryLoaded += ProcessStory;

			if(NordeVex.News.News.HasStory){
				ProcessStory(NordeVex.News.News.Story);
			}
		}

		void ProcessStory (Story story)
		{
			if(story.dismissible && NordeVex.News.News.Dismissed) return;
		}

		public void Dismiss(){
			if(NordeVex.News.News.HasStory && NordeVex.News.News.Story.dismissible){
				m_news.DismissNews();
			}
		}
    }
}
