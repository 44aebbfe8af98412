using System;
using Assets.Scripts.Effects;
using Assets.Scripts.Movement;
using UnityEngine;
using Xunit;

namespace AssetsScripts.Tests
{
    /// <summary>
    /// Scripts that move or shake objects, run frame by frame.
    /// </summary>
    [Collection("unity")]
    public class MotionTests : UnityTest
    {
        [Fact]
        public void AShakeAfterAnImpulseStaysWithinItsAmplitudeOfTheOrigin()
        {
            CameraShake shake = null;
            var target = new GameObject("Camera").transform;
            PlayerLoop.Deferred(() =>
            {
                shake = new GameObject("CameraShake").AddComponent<CameraShake>();
                Set(shake, "targets", new[] { target });
                Set(shake, "startFrequencies", new Vector3(1.5f, 1.5f, 0f));
                Set(shake, "impulseCurve", new AnimationCurve());
            });
            PlayerLoop.RunFrame();
            shake.Impulse(1f, 10f);
            PlayerLoop.Run(0.5f);

            shake.Shake(0.1f);
            for (int frame = 0; frame < 60; frame++)
            {
                PlayerLoop.RunFrame();
                Assert.InRange(target.position.magnitude, 0f, 0.15f);
            }
        }

        [Fact]
        public void ABouncerStopsKickingAfterItsBounceTime()
        {
            Bouncer bouncer = null;
            PlayerLoop.Deferred(() =>
            {
                bouncer = new GameObject("Bouncer").AddComponent<Bouncer>();
                Set(bouncer, "bouncePeriod", 0.25f);
                Set(bouncer, "bounceTime", 1f);
                Set(bouncer, "bounceForce", new Vector3(0f, 1f, 0f));
            });
            PlayerLoop.RunFrame();
            Assert.True(bouncer.IsActive());
            PlayerLoop.Run(2f);
            Assert.False(bouncer.IsActive());
        }

        [Fact]
        public void ACoinLaunchedRightwardSettlesAtItsNegativeTurn()
        {
            GraphBouncer bouncer = null;
            PlayerLoop.Deferred(() =>
            {
                bouncer = new GameObject("Coin").AddComponent<GraphBouncer>();
                bouncer.enabled = false;
                Set(bouncer, "bounces", 2);
                Set(bouncer, "heightDecay", 0.5f);
                Set(bouncer, "ySpeed", 0.5f);
                Set(bouncer, "xSpeed", 4f);
                Set(bouncer, "rotationSpeed", 10f);
                Set(bouncer, "rotationDistance", 30f);
            });
            bouncer.Launch(new Vector2(-1f, 0f), new Vector2(1f, 0f), 1f, 0f, 1f);

            PlayerLoop.Run(1.5f);
            var turn = Get<Transform>(bouncer, "rotateTarget").eulerAngles.z;
            Assert.True(bouncer.enabled);
            Assert.InRange(turn, 329f, 331f);
        }
    }
}
