// 相机跟随自身角色管理器。
namespace HotFix_Project.Manager
{
    using HotFix_Project;
    using UnityEngine;

    /// <summary>
    /// Follows on x and y only. Each CameraUpData call moves the camera part of the way toward the
    /// target and leaves z unchanged.
    /// </summary>
    internal class CameraFollowManager : Singleton<CameraFollowManager>
    {
        public Transform camera;
        private GameObject objectToFollow;

        private float speed = 2f;

        public void Init(Transform camera, GameObject player)
        {
            this.camera = camera;
            this.objectToFollow = player;
        }

        public void CameraUpData()
        {
            // Example: speed 2 with deltaTime 0.02 gives t = 0.04, so each call closes 4% of the
            // remaining gap. Init must run first, or camera and target are null.
            float fixedSpeed = this.speed * Time.deltaTime;
            Vector3 position = this.camera.position;
            // The vertical target sits 2 units below the followed object.
            position.y = Mathf.Lerp(this.camera.position.y, this.objectToFollow.transform.position.y - 2f, fixedSpeed);
            position.x = Mathf.Lerp(this.camera.position.x, this.objectToFollow.transform.position.x, fixedSpeed);
            this.camera.transform.position = position;
        }
    }
}
