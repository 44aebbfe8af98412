/*
 * Opens the join lightbox when no tournament ID is stored, and the leaderboard lightbox once the
 * player has joined a tournament.
 */
using Assets.Scripts.Lightbox;
using UnityEngine;

namespace Assets.Scripts.Tournaments {
	public class TournamentsBubble : MonoBehaviour {
		[SerializeField]
		private Lightbox.Lightbox lightbox;

		[SerializeField]
		private LightboxObject joinLightbox;

		[SerializeField]
		private LightboxObject leaderboardLightbox;

		public void ShowLightbox() {
			if (Tournaments.Instance.GetTournamentId() == string.Empty) {
				lightbox.showNext(joinLightbox);
			} else {
				lightbox.showNext(leaderboardLightbox);
			}
		}
	}
}
