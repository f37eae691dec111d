// Stand-in for the engine's physics components Rigidbody and Collision: a plain physics stand-in
// with one floor. Each frame (before the scripts' Update) a body falls under gravity from its transform.position to the floor at y = 0; there it stops
// and its GameObject gets OnCollisionEnter(Collision) once, until it is lifted off the floor again.

namespace UnityEngine
{
    public class Rigidbody : Component, IEngineTick
    {
        private const float Gravity = 9.81f;

        private float fallSpeed;
        private bool onFloor;

        void IEngineTick.Tick(float deltaTime, float unscaledDeltaTime)
        {
            Vector3 p = transform.position;
            if (onFloor && p.y > 0f) onFloor = false;
            if (onFloor) return;

            fallSpeed += Gravity * deltaTime;
            p.y -= fallSpeed * deltaTime;
            if (p.y > 0f)
            {
                transform.position = p;
                return;
            }
            p.y = 0f;
            transform.position = p;
            fallSpeed = 0f;
            onFloor = true;
            gameObject.SendMessage("OnCollisionEnter", new Collision(), SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>What a body hit: here always the floor, which the scripts do not read.</summary>
    public class Collision { }
}
