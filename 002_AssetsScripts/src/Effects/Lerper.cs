/*
 * Declares a component with no fields or behaviour of its own.
 */
using UnityEngine;

namespace Assets.Scripts.Effects
{
    public class Lerper : MonoBehaviour
    {
    }
}
