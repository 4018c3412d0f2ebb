/*
 * Places a checkpoint flag that shows red and adds it to the minimap controller's flag list.
 * Disabling removes it from that list and destroys it. The destroy happens either at once, or
 * after switching to blue, shaking the head and sinking the flag.
 */
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

public class CheckPointFlag : MonoBehaviour
{
     public Transform myTransform;

     public Transform BlueFlag;
     public Transform RedFlag;

     public Transform FlagHead;
     private float MoveDownY = -15f;
     private void Awake()
     {
          myTransform = transform;
     }

     public void Init(Vector2 Pos)
     {
          myTransform.position = Pos;
          RedFlag.gameObject.SetActive(true);
          BlueFlag.gameObject.SetActive(false);
          FlagHead.rotation = Quaternion.Euler(0f, 0f, 0f);
          // Both disable methods remove the flag from this list again.
          StageManager.Inst.minimapController.FlagList.Add(this);
     }

     public void SetDisable()
     {
          StageManager.Inst.minimapController.FlagList.Remove(this);
          RedFlag.gameObject.SetActive(false);
          BlueFlag.gameObject.SetActive(true);
          FlagHead.DOShakeRotation(1f, 5f, 100, 90);
          // Sinks to world Y -15 after a half-second delay, so the shake starts first. The object
          // is destroyed only when this move completes.
          myTransform.DOMoveY(MoveDownY, 0.5f).SetDelay(0.5f).SetEase(Ease.InQuad)
               .OnComplete(() =>
               {
                    Destroy(this.gameObject);
               });
     }
     
     public void SetDisableInstance()
     {
          // Skips the color change and animation and destroys the flag immediately.
          StageManager.Inst.minimapController.FlagList.Remove(this);
          Destroy(this.gameObject);
     }
}
