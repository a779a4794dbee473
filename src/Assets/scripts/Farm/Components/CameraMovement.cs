/*
 * Moves the camera by chasing an invisible target object: scroll calls and Reset move the target,
 * and each frame Update pins the target's height, eases the camera toward it and clamps both to
 * the X/Z bounds.
 */
using UnityEngine;
using UnityEngine.AI;

namespace Fenvatec.Farm.Components
{
    public class CameraMovement : MonoBehaviour
    {
        private MobileControls mobile;
        private Vector3 origin;

        public float ViewHeight = 10;
        public float ScrollSpeed = 10;


        public float minXMove;
        public float maxXMove;

        public float minZMove;
        public float maxZMove;

        /// <summary>
        /// Scroll and Reset move this object, and the camera follows it.
        /// </summary>
        private GameObject target;

        private void Start()
        {
            origin = transform.position;
            // Copies the camera's pose and parent, so the target starts exactly where the camera
            // is.
            target = new GameObject("Camera Target");
            target.transform.position = transform.position;
            target.transform.rotation = transform.rotation;
            target.transform.parent = transform.parent;

            mobile = FindObjectOfType<MobileControls>();
        }

        private void Update()
        {
            UpdateHeight();
            MoveToTarget();
            SetCameraCorners();
        }

        private void UpdateHeight()
        {
            // Pins the target to the starting height, so the camera's Y eases back to origin.y.
            target.transform.position = new Vector3(target.transform.position.x, origin.y, target.transform.position.z);
        }

        private void MoveToTarget()
        {
            // Eases X and Z with factor Time.deltaTime * 5 and Y separately with the slower
            // Time.deltaTime * 2. Each Lerp keeps the other axes unchanged.
            var v = Vector3.Lerp(transform.position, target.transform.position, Time.deltaTime * 5);
            v.y = transform.position.y;
            transform.position = v;

            var v2 = Vector3.Lerp(transform.position, target.transform.position, Time.deltaTime * 2);
            v2.x = transform.position.x;
            v2.z = transform.position.z;
            transform.position = v2;
        }

        /// <summary>
        /// Samples the NavMesh within 5 units for the named area and returns Vector3.zero when
        /// nothing is found, so a real hit at the origin looks the same as a miss.
        /// </summary>
        private Vector3 HitPoint(Vector3 point, string layer = "Default", string area = "Walkable")
        {
            NavMeshHit hit;
            if (NavMesh.SamplePosition(point, out hit, 5f, 1 << NavMesh.GetAreaFromName(area)))
                return hit.position;
            else
                return Vector3.zero;
        }

        /// <summary>
        /// Moves only the target; the camera glides back over the next frames.
        /// </summary>
        public void Reset()
        {
            target.transform.position = origin;
        }

        /// <summary>
        /// The direction is turned by the target's rotation, so forward follows the camera's
        /// heading. The step scales with ScrollSpeed, frame time and power.
        /// </summary>
        public void Scroll(Vector3 direction, float power = 1f)
        {
            target.transform.position += target.transform.rotation * direction * ScrollSpeed * Time.deltaTime * power;
        }

        public void ScrollUp(float power = 1f) { Scroll(Vector3.forward, 1f); }
        public void ScrollDown(float power = 1f) { Scroll(-Vector3.forward, 1f); }
        public void ScrollLeft(float power = 1f) { Scroll(-Vector3.right, 1f); }
        public void ScrollRight(float power = 1f) { Scroll(Vector3.right, 1f); }

        private void SetCameraCorners()
        {
            // Bounds are applied after moving, to the camera and to its target, so scrolling back
            // from an edge moves the camera at once.
            float clampedX = Mathf.Clamp(this.transform.position.x, minXMove, maxXMove);
            float clampedZ = Mathf.Clamp(this.transform.position.z, minZMove, maxZMove);

            this.transform.position = new Vector3(clampedX, this.transform.position.y, clampedZ);
            target.transform.position = new Vector3(Mathf.Clamp(target.transform.position.x, minXMove, maxXMove), target.transform.position.y, Mathf.Clamp(target.transform.position.z, minZMove, maxZMove));
        }
    }
}
