// Stand-in for the ProCamera2D asset (Com.LuisPedroFonseca.ProCamera2D): a 2D camera rig that, each
// LateUpdate, moves to the influence-weighted average of its targets' positions (plus each target's
// offset) plus OffsetX/OffsetY, keeping its z. An axis whose influences are all 0 stays where it is.
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class CameraTarget
    {
        public Transform TargetTransform;
        public float TargetInfluenceH = 1f;
        public float TargetInfluenceV = 1f;
        public Vector2 TargetOffset;
    }

    public class ProCamera2D : MonoBehaviour
    {
        static ProCamera2D instance;

        /// <summary>The rig in the scene, found on first use.</summary>
        public static ProCamera2D Instance => instance != null ? instance : (instance = FindObjectOfType<ProCamera2D>());

        public List<CameraTarget> CameraTargets = new List<CameraTarget>();
        public float OffsetX;
        public float OffsetY;

        /// <summary>Influences apply at once; the game only passes a duration of 0.</summary>
        public CameraTarget AddCameraTarget(Transform targetTransform, float targetInfluenceH = 1f, float targetInfluenceV = 1f,
                                            float duration = 0f, Vector2 targetOffset = default)
        {
            var target = new CameraTarget { TargetTransform = targetTransform, TargetOffset = targetOffset };
            AdjustCameraTargetInfluence(target, targetInfluenceH, targetInfluenceV, duration);
            CameraTargets.Add(target);
            return target;
        }

        public void RemoveCameraTarget(Transform targetTransform, float duration = 0f)
        {
            CameraTargets.RemoveAll(t => t.TargetTransform == targetTransform);
        }

        public void AdjustCameraTargetInfluence(CameraTarget cameraTarget, float targetInfluenceH, float targetInfluenceV, float duration = 0f)
        {
            cameraTarget.TargetInfluenceH = targetInfluenceH;
            cameraTarget.TargetInfluenceV = targetInfluenceV;
        }

        public void MoveCameraInstantlyToPosition(Vector2 cameraPos)
        {
            transform.position = new Vector3(cameraPos.x, cameraPos.y, transform.position.z);
        }

        void LateUpdate()
        {
            float sumX = 0f, sumY = 0f, weightX = 0f, weightY = 0f;
            foreach (var t in CameraTargets)
            {
                if (t.TargetTransform == null) continue;
                Vector3 p = t.TargetTransform.position;
                sumX += (p.x + t.TargetOffset.x) * t.TargetInfluenceH;
                sumY += (p.y + t.TargetOffset.y) * t.TargetInfluenceV;
                weightX += t.TargetInfluenceH;
                weightY += t.TargetInfluenceV;
            }
            Vector3 pos = transform.position;
            if (weightX > 0f) pos.x = sumX / weightX + OffsetX;
            if (weightY > 0f) pos.y = sumY / weightY + OffsetY;
            transform.position = pos;
        }
    }
}
