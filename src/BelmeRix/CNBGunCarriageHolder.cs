/*
 * Builds a second gun carriage display alongside CNBGunCarriage. On Start it rebuilds its child
 * model from the current cannon skin, moves itself to the singleton's local position and applies
 * the normal colour. It offers the same colour, layer and move helpers as CNBGunCarriage, except
 * that a direct move keeps its own Y.
 */
using CNBData;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeRix {
	public class CNBGunCarriageHolder : MonoBehaviour {
        BelmeRixGunCarriage.CNBGunCarriageModel _curGunCarriageModel;
        private Dictionary<string, GameObject> _allObjects;
        private void Start() {
            OnCannonSkinChange();
            ChangeGunCarriageColor(BelmeRixDataSetting.AfterBrickHitGunCarriageNormalColor);
        }

        public void ChangeGunCarriageColor(Color changeColor, bool needChangeImmediately = true) {
            if (_curGunCarriageModel != null) {
                _curGunCarriageModel.ChangeGunCarriageColor(changeColor, needChangeImmediately);
            }
        }
        private void OnCannonSkinChange() {
            for (int i = 0; i < transform.childCount; i++) {
                // Destroy is deferred, so the loop sees the full child count and removes every old
                // child.
                Destroy(transform.GetChild(i).gameObject);
            }

            _curGunCarriageModel = AssetUtils.AddViewByPrefab(AssetUtils.GetGame("GunCarriageModel/CNBGunCarriageModel" + CNBDataMananger.Instance.CurrentCannonSkinID.ToString()), this.gameObject).GetComponent<BelmeRixGunCarriage.CNBGunCarriageModel>();
            // Copies the singleton's local position, so CNBGunCarriage must already exist when
            // this Start runs.
            transform.localPosition = CNBGunCarriage.Instance.transform.localPosition;
        }
        public void ChangeLayer(int layer) {
            var Objects = GameUIUtils.CollectAllGameObjects(gameObject);
            foreach (var obj in Objects) {
                obj.Value.gameObject.layer = layer;
            }
        }
        public void MoveGunCarriage(float positionX, float positionY, bool needWheelRotate, bool isLocalPosition = true, bool ignoreTimeScale = false) {
            this._allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            if (!needWheelRotate && isLocalPosition) {
                // Unlike CNBGunCarriage, a direct move ignores positionY and keeps the current
                // height.
                this.gameObject.transform.localPosition = new Vector3(positionX, this.gameObject.transform.localPosition.y);
            } else {
                // Needs a CNBGunCarriageMoveController on this same object. As in CNBGunCarriage,
                // moveImmediately and ignoreGameStatus are forced true.
                GetComponent<CNBGunCarriageMoveController>().MoveGunCarriage(positionX, positionY, true, true, isLocalPosition, ignoreTimeScale);
            }
        }
    }
}
