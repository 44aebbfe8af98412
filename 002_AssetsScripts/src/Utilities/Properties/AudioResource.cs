/*
 * An audio clip loaded on demand from its Resources path.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Utilities.Properties
{
    [Serializable]
    public class AudioResource : ResourceReference<AudioClip>
    {
    }
}
