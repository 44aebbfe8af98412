/*
 * Tracks timed promotions per purchase tier and stores active and already-used promotions
 * encrypted so they survive restarts. receiveData restores stored state, then waits for remote
 * data, game start and the first server-time connection. After that it reconciles the server's
 * list with stored promotions: expired ones are removed and recorded as used, new unused ones
 * start at the current server time, and each gets an alarm that expires it. Consuming or expiring
 * a promotion updates the static tables, listeners and the on-screen bubble.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.UI.Bubbles;
using Dorlezo.Timing;
using Dorlezo.Util.LitJson;
using NordeVex.Encryption;
using UnityEngine;
using Time = Dorlezo.Timing.Time;

namespace NordeVex.Promotions
{
	public class Promotion
	{
		public int tier;
		public double duration;
		public int value;
		public string uuid;
		public DateTime startTime;

		public TimeSpan Duration { get { return TimeSpan.FromSeconds(duration); } }

		/// <summary>
		/// Measures time left on the server clock: a 3600-second promotion started 20 minutes ago
		/// returns 40 minutes, and the value goes negative once past its end.
		/// </summary>
		public TimeSpan Remaining
		{
			get
			{
				DateTime now = Time.ServerNow;
				TimeSpan elapsed = now - startTime;
				return Duration - elapsed;
			}
		}
	}

	public class Promotions : MonoBehaviour
	{
		public enum IAP_TIER
		{
			TIER_0,
			TIER_1,
			TIER_2,
			TIER_3,
			TIER_4,
			TIER_5,
			NO_TIER = 100
		}

		public bool EditorTesting;

		public Action PromosLoaded;
		public Action<Promotion> PromoExpired;
		public Action PromosUpdated;

		private const string PROMOS_KEY = "Promotions";
		private const string USED_PROMOS_KEY = "UsedPromotions";
		/// <summary>
		/// Keyed by tier, so at most one promotion per tier is active; the static accessors read it
		/// and need GetStoredPromotions to have run.
		/// </summary>
		private static Dictionary<int, Promotion> m_promotions;
		/// <summary>
		/// Holds the uuids of promotions that were consumed or expired, so the same uuid is not
		/// started again.
		/// </summary>
		private static List<string> m_used_promotions;

		private PromoBubble m_bubble;
		private bool paying_user;
		private bool promo_user;

		public static bool PromotionsLoaded { get { return m_promotions != null; } }

		public static Promotion GetPromotion(IAP_TIER tier)
		{
			Promotion p = null;
			m_promotions.TryGetValue((int)tier, out p);
			return p;
		}

		public static IEnumerable<Promotion> GetPromotions()
		{
			return m_promotions.Values;
		}


		public static void ConsumePromotion(IAP_TIER tier)
		{
			ConsumePromotion(GetPromotion(tier));
		}

		/// <summary>
		/// Removes the promotion from the active table only if its tier is present, marks the
		/// player as a promotion user, then expires it so listeners and the bubble update.
		/// </summary>
		public static void ConsumePromotion(Promotion promotion)
		{
			if (promotion == null)
				return;

			if (m_promotions.ContainsKey(promotion.tier))
			{
				m_promotions.Remove(promotion.tier);
				if (!m_used_promotions.Contains(promotion.uuid))
				{
					m_used_promotions.Add(promotion.uuid);
				}
			}
			Instance.promo_user = true;
			Instance.ExpirePromotion(promotion);
			Instance.UpdateBubble();
		}

		public static void RecordPurchase()
		{
			Instance.paying_user = true;
		}

		public static Promotions Instance { get; private set; }

		private void Awake()
		{
			if (Instance != null) return;
			Instance = this;
		}

		private void GetStoredPromotions()
		{
			List<Promotion> promos;
			string json = Encryption.Encryption.ReadEncrypted<string>(PROMOS_KEY, null);
			if (string.IsNullOrEmpty(json))
			{
				promos = new List<Promotion>();
			}
			else
			{
				promos = JsonMapper.ToObject<List<Promotion>>(json);
			}
			m_promotions = new Dictionary<int, Promotion>();
			foreach (var promo in promos)
			{
				m_promotions[promo.tier] = promo;
			}

			json = Encryption.Encryption.ReadEncrypted<string>(USED_PROMOS_KEY, null);
			if (string.IsNullOrEmpty(json))
			{
				m_used_promotions = new List<string>();
			}
			else
			{
				m_used_promotions = JsonMapper.ToObject<List<string>>(json);
			}

			paying_user = Encryption.Encryption.ReadEncrypted<bool>("Paying", false);
			promo_user = Encryption.Encryption.ReadEncrypted<bool>("Promo", false);
		}

		private void SavePromotions()
		{
			if (GameManager.ResetQuitting) return;
			if (m_promotions != null)
			{
				string promos = JsonMapper.ToJson(m_promotions.Values.ToList());
				Encryption.Encryption.WriteEncrypted(PROMOS_KEY, promos);
			}
			if (m_used_promotions != null)
			{
				string used_promos = JsonMapper.ToJson(m_used_promotions);
				Encryption.Encryption.WriteEncrypted(USED_PROMOS_KEY, used_promos);
			}

			Encryption.Encryption.WriteEncrypted("Paying", paying_user.ToString());
			Encryption.Encryption.WriteEncrypted("Promo", promo_user.ToString());
		}

		public void receiveData(List<Promotion> promos)
		{
			GetStoredPromotions();
			// A null list from the server expires every stored promotion at once, without waiting
			// for game start or server time.
			if (promos == null)
			{
				if (m_promotions != null)
				{
					List<Promotion> expired = m_promotions.Values.ToList();
					foreach (var promo in expired)
					{
						ExpirePromotion(promo);
					}
				}
				return;
			}
			// Each stage subscribes the next, so ProcessPromotions runs only after data loaded,
			// game start and first server connection have fired in that order.
			RemoteDataLoader.OnDataLoaded += () =>
			{
				WaitForStart(promos);
			};
		}

		private void WaitForStart(List<Promotion> promos)
		{
			GameManager.OnGameStart += () =>
			{
				WaitForTime(promos);
			};
		}

		private void WaitForTime(List<Promotion> promos)
		{
			Time.OnFirstConnected += () =>
			{
				ProcessPromotions(promos);
			};
		}

		private void ProcessPromotions(List<Promotion> promotions)
		{
			var sent = promotions;
			// Works on a copy so removals leave the server's list intact, since that list is still
			// needed below to prune used uuids.
			promotions = new List<Promotion>(promotions);
			Debug.Log("processing " + promotions.Count);
			for (int i = promotions.Count - 1; i >= 0; --i)
			{
				var promo = promotions[i];

				if (!m_promotions.ContainsKey(promo.tier))
				{
					Debug.Log(promo.uuid + " not contained");
					continue;
				}
				var current = m_promotions[promo.tier];

				Debug.Log("Checking if " + Time.ServerNow + " > " + current.startTime + " + " + current.duration + "(" +
					(current.startTime + TimeSpan.FromSeconds(current.duration)) + ")");
				if (Time.ServerNow > current.startTime + TimeSpan.FromSeconds(current.duration))
				{
					Debug.Log("YEP");
					// The stored promotion has run out; a new uuid the server sends for its tier
					// is kept and started below.
					ExpirePromotion(current);
					// Example: stored tier 1 uuid a has run out; if the server still sends a it is
					// dropped here, but if it sends b for tier 1, b stays in the list to start
					// fresh.
					if (promo.uuid == current.uuid)
						promotions.RemoveAt(i);
				}
			}

			foreach (var promotion in promotions)
			{
				if (!m_promotions.ContainsKey(promotion.tier))
				{
					if (!m_used_promotions.Contains(promotion.uuid))
					{
						AddNewPromo(promotion);
					}
				}
				else
				{
					// A promotion already running for this tier keeps its stored start time, so
					// receiving it again does not extend it.
					promotion.startTime = m_promotions[promotion.tier].startTime;
				}
				// Copied into a local so each alarm closure captures its own promotion.
				Promotion p = promotion;
				var remaining = p.Remaining;
				AlarmClock.SetAlarm(TimeSpan.FromSeconds(remaining.TotalSeconds),
					() => ExpirePromotion(p));
				Debug.Log("expiring " + p.uuid + " in " + p.Remaining.TotalSeconds);
			}
			// Forgets used uuids the server no longer sends, so the used list holds only
			// promotions from the current server list.
			var copy = new List<string>(m_used_promotions);
			{
				foreach (var uuid in copy)
				{
					if (!sent.Exists(p => p.uuid == uuid))
					{
						m_used_promotions.Remove(uuid);
					}
				}
			}
			SavePromotions();
			FirePromosLoaded();
			UpdateBubble();
		}

		private void AddNewPromo(Promotion promotion)
		{
			promotion.startTime = Time.ServerNow;
			m_promotions[promotion.tier] = promotion;
		}

		void OnApplicationPause(bool focus)
		{
			// Unity passes true when the app is going to the background, so state is written
			// before the app may be closed.
			if (focus)
				SavePromotions();
		}

		void OnApplicationQuit()
		{
			SavePromotions();
		}

		void FirePromosLoaded()
		{
			if (PromosLoaded != null)
				PromosLoaded();
		}

		void ExpirePromotion(Promotion promotion)
		{
			Debug.Log("expiring: " + promotion.uuid);
			// Removes the active entry only if it is the same promotion, so an alarm for an old
			// uuid does not drop a newer promotion in that tier.
			if (m_promotions.ContainsKey(promotion.tier) && m_promotions[promotion.tier].uuid == promotion.uuid) {
				m_promotions.Remove (promotion.tier);
			}
			m_used_promotions.Add(promotion.uuid);
			UpdateBubble();
			if (PromoExpired != null)
				PromoExpired(promotion);
			if (PromosUpdated != null)
				PromosUpdated();
		}

		public void SetBubble(PromoBubble bubble)
		{
			m_bubble = bubble;
			UpdateBubble();
		}

		private void UpdateBubble()
		{
			if (m_bubble == null) return;

			bool active = PromotionsLoaded && m_promotions.Count > 0;
			if (active)
			{
				m_bubble.Show();
			}
			else
			{
				m_bubble.Hide();
			}

			if (active)
			{
				// The bubble shows the promotion with the shortest configured duration, not the
				// one with least time remaining.
				var first = m_promotions.Values.OrderBy(promo => promo.duration).First();
				m_bubble.UpdateTiming(first);
			}
		}
	}
}
