/*
 * A Unity component that registers itself with an injected system on Awake and unregisters on
 * OnDestroy, so Awake depends on Inject having set the system field first. It turns its object's
 * active flag, local scale, world position and world rotation into a message pack and writes them
 * back from one.
 */
using System.Text;
using JetBrains.Annotations;
using Systems.Persistence.MessagePacks;
using Systems.Persistence.Presets;
using UnityEngine;
using Zenject;


namespace Systems.Persistence.Behaviours
{
    public class SerializeTransformObject : MonoBehaviour
    {
        [Inject]
        [UsedImplicitly]
        private void Inject(SerializeTransformObjectSystem serializeTransformObjectSys)
        {
            serializeTransformObjectSystem = serializeTransformObjectSys;
        }

        private void Awake()
        {
            serializeTransformObjectSystem.Add(this);
        }

        private void OnDestroy()
        {
            serializeTransformObjectSystem.Remove(this);
        }
        
        private SerializeTransformObjectSystem serializeTransformObjectSystem;

        public string GetPath()
        {
            // The path is the object's own name followed by each ancestor's name, going outward
            // and joined by dots, so Chair under Table under Room gives "Chair.Table.Room".
            var path = new StringBuilder(gameObject.name);
            var parent = transform;
            while ((parent = parent.parent) != null)
            {
                path.Append("." + parent.name);
            }
            return path.ToString();
        }

        public SerializeTransformMessagePack ToMessagePack()
        {
            return new SerializeTransformMessagePack
            {
                Path = GetPath(),
                Enabled = gameObject.activeSelf,
                LocalScale = transform.localScale,
                Position = transform.position,
                Rotation = transform.rotation
            };
        }

        public void FromMessagePack(SerializeTransformMessagePack messagePack)
        {
            // Only scale is applied in local space, while position and rotation are set in world
            // space, matching the way they are read in ToMessagePack.
            gameObject.SetActive(messagePack.Enabled);
            transform.localScale = messagePack.LocalScale;
            transform.position = messagePack.Position;
            transform.rotation = messagePack.Rotation;
        }
    }
}
