/*
 * Extends the pointer to write the current tutorial's description into a text field each time it
 * shows, so Tutorial must be set before Point.
 */
using NordeVex.Sceptre;
using Dorlezo.Management;
using Dorlezo.Tutorials;
using Dorlezo.Util;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.Tutorials {
	public class TextPointer : Pointer, TutorialDefinitionListener {
		[SerializeField]
		private Text description;


		protected override void OnDisplayNew() {
			base.OnDisplayNew();
			description.text = Tutorial.Description;
		}
	}
}
