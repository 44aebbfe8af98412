/*
 * Shows player, hero and combined damage per second in three text fields. Player damage arrives
 * through PlayerDamage and is summed into a cycle total. A polling coroutine turns each cycle into
 * a per-second sample for a rolling average and then starts a new cycle. A separate display
 * coroutine periodically sums hero damage, scales both figures by the registry damage values and
 * writes the texts. Both coroutines start in OnEnable and wait for GameManager.Started. They then
 * wait frame by frame until Init, run on the game-start event, has created the average and fetched
 * the hero manager.
 */
using Dorlezo;
using Dorlezo.Balance;
using Dorlezo.Heros;
using Assets.Scripts.Balance;
using Assets.Scripts.Utilities;
using Dorlezo.GameMath;
using Dorlezo.Management;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
	public class PlayerStats : MonoBehaviour
	{
		[SerializeField, Header( "Rolling Average Samples" )]
		private int playerSampleCount;

		[SerializeField]
		private float pollingInterval;
		[SerializeField]
		private float displayInterval;

		[Header( "Display" ), SerializeField]
		private string suffix;

		[SerializeField, Header( "Texts" )]
		private Text totalText;
		[SerializeField]
		private Text heroText;
		[SerializeField]
		private Text playerText;

		[SerializeField]
		private RegistryEntry allDamageEntry;

		private HeroManager heros;

		private RollingAverage<BigInteger> playerAverage;
		/// <summary>
		/// Damage reported since the last poll; it is reset to zero each time it becomes a sample.
		/// </summary>
		private BigInteger playerCycle;

		private DynamicValue<float> allDamage;
		private DynamicValue<float> attackSpeedMultiplier;

		private void Awake()
		{
			GameManager.OnGameStart += Init;
		}

		private void Init()
		{
			playerCycle = (BigInteger) 0;

			playerAverage = new RollingAverage<BigInteger>( playerSampleCount, (BigInteger) 0 );
			playerAverage.AddSample( (BigInteger) 0 );

			heros = ManagerPack.GetManager<HeroManager>();

			allDamage = Registry.GetValue<float>( allDamageEntry.Name );
			attackSpeedMultiplier = Registry.GetValue<float>( "heros.attack-speed" );
			
			UpdateDisplay();
			UpdatePolling();
		}

		private void OnEnable()
		{
			StartCoroutine( UpdateDisplay() );
			StartCoroutine( UpdatePolling() );
		}

		public void SetHero( HeroManager heroManager )
		{
			heros = heroManager;
		}

		public void PlayerDamage( BigInteger damage )
		{
			playerCycle += damage;
		}

		private IEnumerator UpdatePolling()
		{
			while( !GameManager.Started )
				yield return 0;
			
			while( gameObject.activeInHierarchy )
			{
				if( playerAverage == null )
				{
					yield return 0;
					continue;
				}
				// Converts the cycle total to a rate: 50 damage gathered over a 0.5 second
				// interval is multiplied by 2, giving a sample of 100 per second.
				playerAverage.AddSample( BigInteger.MultiplyFloating( playerCycle, 1.0f / pollingInterval ) );
				playerCycle = (BigInteger) 0;

				yield return new WaitForSeconds( pollingInterval );
			}
		}

		private IEnumerator UpdateDisplay()
		{
			while( !GameManager.Started )
				yield return 0;

			while( gameObject.activeInHierarchy )
			{
				if( heros == null )
				{
					yield return 0;
					continue;
				}
				
				// DefaultIfEmpty supplies a zero, so Aggregate does not throw when no hero is both
				// unlocked and alive.
				var heroDamage = heros.Heros
					.Where( h => h.IsUnlocked )
					.Where( h => h.State.Alive )
					.Select( h => h.DamagePerSecond )
					.DefaultIfEmpty( (BigInteger) 0 )
					.Aggregate( ( a, b ) => a + b );

				BigInteger player = BigInteger.MultiplyFloating( playerAverage.Average, allDamage );
				// Hero damage is also scaled by the attack-speed value; player damage is scaled
				// only by the all-damage value.
				BigInteger hero = BigInteger.MultiplyFloating( heroDamage, allDamage * attackSpeedMultiplier );

				SetDamage( player, hero );

				yield return new WaitForSeconds( displayInterval );
			}
		}

		private void SetDamage( BigInteger playerDamage, BigInteger heroDamage )
		{
			playerText.text = MakeString( playerDamage );
			heroText.text = MakeString( heroDamage );
			totalText.text = MakeString( playerDamage + heroDamage );
		}

		private string MakeString( BigInteger value )
		{
			return value.ToReadable( 4, 2, string.Empty ) + suffix;
		}
	}
}
