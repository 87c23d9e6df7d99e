/*
 * Spawns rotated hit-effect particles for bricks and bosses, throttling them so that rapid hits
 * from similar angles don't each spawn an effect. Both methods share the same last-angle and
 * last-time state.
 */
using CNBRoot;
using UnityEngine;
namespace BelmeRix
{
    public class CNBBulletHitBrickEffectLauncher : MonoSingleton<CNBBulletHitBrickEffectLauncher>
    {
        private float lastTime = 0;
        private float lastAngel = 0;
        public void LaunchBulletHitBrickEffect(Vector3 hitPosition, Vector3 brickPosition, CNBBrickBase.CNBBrickSize size, Color color)
        {
            
            // Points from the brick to the hit point shifted 420 units down; for example, a
            // straight-up direction (0,1) yields 90 degrees.
            Vector3 dir = (hitPosition + Vector3.down * 420 - brickPosition).normalized;
            float angle = Mathf.Atan(dir.y / dir.x) / Mathf.PI * 180;
            // Atan only covers -90 to 90 degrees, so leftward directions are moved into the other
            // half; (-1,0) gives -180.
            if (dir.x < 0)
            {
                angle = angle - 180;
            }
            
            // A new effect appears only if the angle swung more than 45 degrees, or more than 0.05
            // s of real time passed since the last one; real time ignores time scale.
            if (Mathf.Abs(angle-lastAngel)>45 || Time.realtimeSinceStartup-lastTime>0.05f)
            {
                lastAngel = angle;
                lastTime = Time.realtimeSinceStartup;
                
                // The brick effect spawns 380 units below the hit point, while the boss effect
                // spawns at the boss position.
                hitPosition = new Vector2(hitPosition.x, hitPosition.y - 380);
                
                GameObject effect = TrashMan.spawn(BelmeRixViewConst.BulletHitBrickEffect, hitPosition);
                effect.transform.SetParent(this.transform, false);
                effect.transform.Rotate(Vector3.forward * (angle - 45));
                effect.GetComponent<CNBBulletHitBrickEffect>().Launch(Color.white, size);
            }
        }
        public void LaunchBulletHitBossEffect(Vector3 hitPosition, Vector3 brickPosition, CNBBrickBase.CNBBrickSize size, Color color, string index)
        {

            Vector3 dir = (hitPosition + Vector3.down * 420 - brickPosition).normalized;
            float angle = Mathf.Atan(dir.y / dir.x) / Mathf.PI * 180;
            if (dir.x < 0)
            {
                angle = angle - 180;
            }

            if (Mathf.Abs(angle - lastAngel) > 45 || Time.realtimeSinceStartup - lastTime > 0.05f)
            {
                lastAngel = angle;
                lastTime = Time.realtimeSinceStartup;
                
                // The prefab name is the boss effect name with index appended, so each index maps
                // to its own pooled prefab.
                GameObject effect = TrashMan.spawn(BelmeRixViewConst.BulletHitBossEffect+index, brickPosition);
                effect.transform.SetParent(this.transform, false);
                effect.transform.Rotate(Vector3.forward * (angle - 45));
                effect.GetComponent<CNBBulletHitBrickEffect>().Launch(color, size);
            }
        }
    }
}
