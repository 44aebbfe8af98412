/*
 * Switches a prestige button between two looks. UpdateRestricted sets the colour through the
 * colour controller and shows exactly one of the restriction root and the display text. The
 * controller's renderers are looked up once, by whichever of Start or UpdateRestricted runs first.
 */
using Assets.Scripts.Effects;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
	public class PrestigeButton : MonoBehaviour
	{
	
		[SerializeField]
		private Color m_DefaultColor;

		[SerializeField]
		private Color m_RestrictedColor;
		
		[SerializeField]
		private UIColorController m_ColorSwapper;

		[SerializeField]
		private GameObject m_RestrictionRoot;

		[SerializeField]
		private GameObject m_DisplayText;

		private bool m_RendFound;

		public void Start()
		{
			if( !m_RendFound )
			{
				m_ColorSwapper.FindRenderers();
				m_RendFound = true;
			}
		}

		public void UpdateRestricted( bool restricted )
		{
			if( !m_RendFound )
			{
				m_ColorSwapper.FindRenderers();
				m_RendFound = true;
			}
			m_ColorSwapper.SetColor( restricted ? m_DefaultColor : m_RestrictedColor );

			m_RestrictionRoot.gameObject.SetActive( !restricted );
			m_DisplayText.gameObject.SetActive(restricted);

		}
	
	}
}
