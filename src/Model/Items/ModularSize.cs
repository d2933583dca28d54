/*
 * Rescales an item along one axis without rescaling the Item objects beneath it. Each resize
 * detaches every descendant Item, changes this transform's local scale, then attaches the detached
 * ones again directly under this transform.
 */
using System.Collections.Generic;

namespace Model.Items {
    using Main.Galmeno.Application.Model.Behaviour;
    using UnityEngine;

    public class ModularSize : MonoBehaviour {
        private readonly List<Transform> children = new List<Transform>();

        public void ResizeItemX(float x) {
            DeParent();
            transform.localScale = new Vector3(x, transform.localScale.y, transform.localScale.z);
            ReParent();
        }

        public void ResizeItemY(float y) {
            DeParent();
            transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, y);
            ReParent();
        }

        private void DeParent() {
            children.Clear();
            var otherIwir = GetComponentsInChildren<Item>();
            if (otherIwir.Length == 0) return;

            foreach (var child in otherIwir) {
                if (child.transform == transform) continue; // the item itself is found too; it keeps its parent
                children.Add(child.transform);
                // Setting parent to null keeps the child's world position, rotation and scale, so
                // the scale change does not reach it.
                child.transform.parent = null;
            }
        }

        private void ReParent() {
            foreach (var child in children) {
                child.transform.parent = transform;
            }
        }
    }
}
