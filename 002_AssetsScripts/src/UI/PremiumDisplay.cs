/*
 * Mirrors the premium currency balance into a Text and fires onChange whenever the balance rises.
 * It hooks the bank's balance event on game start and pushes the current balance once, so the text
 * is filled at once.
 */
using System.Globalization;
using Dorlezo.Managers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
	[RequireComponent( typeof(Text) )]
	public class PremiumDisplay : MonoBehaviour
	{

		private Text text;

		[SerializeField]
		private UnityEvent onChange;
		/// <summary>
		/// -1 marks that no balance has been seen yet, so the first update never fires onChange.
		/// </summary>
		private NordeVex.Encryption.ProtectedInt previousAmount = -1;

	private void Awake()
	{
		GameManager.OnGameStart += _Start;
	}

		private void _Start()
		{
			text = GetComponent<Text>();
			Bank.m_premium_balance_change.Event += CurrencyUpdated;
			CurrencyUpdated(Bank.Instance.Premium, 0);
		}

		private void CurrencyUpdated( NordeVex.Encryption.ProtectedInt value, NordeVex.Encryption.ProtectedInt delta)
		{
			text.text = value.ToString( CultureInfo.CurrentCulture );
			if( previousAmount != -1 && value > previousAmount )
			{
				onChange.Invoke();
			}
			previousAmount = value;
		}
	}
}
