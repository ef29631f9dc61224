using UnityEngine;

namespace CustomPhysics
{
    /// <summary>
    /// The owner of a moving PinePhysicsBody (a soldier): the body reads its position and
    /// velocity and hands back the velocity that collisions and explosions give it.
    /// </summary>
    public interface IPhysicsBody
    {
        Vector3 GetPhysicsBodyPosition();
        Vector3 GetPhysicsBodyVelocity();
        /// <summary>
        /// The new velocity after a collision with a body of interactiveClass; the owner may refuse it.
        /// </summary>
        void SetPhysicsBodyVelocity(Vector3 velocity, SOLDIER_CLASS interactiveClass);
        /// <summary>
        /// Adds an impulse velocity, for example from an explosion.
        /// </summary>
        void AddImpulsePhysicForce(Vector3 velocity);
    }
}
