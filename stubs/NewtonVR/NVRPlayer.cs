// Stand-in for the game's customised NewtonVR player rig: finds its head and hands, keeps the static instance.
using System.Collections.Generic;
using UnityEngine;

namespace NewtonVR
{
    public class NVRPlayer : MonoBehaviour
    {
        public static NVRPlayer Instance { get; private set; }
        public static List<NVRPlayer> Instances = new List<NVRPlayer>();

        public NVRSDKIntegrations CurrentIntegrationType = NVRSDKIntegrations.SteamVR;
        public Transform Head;
        public NVRHand LeftHand;
        public NVRHand RightHand;
        public NVRHand[] Hands;

        static NVRPlayer()
        {
            EngineLoop.Resetting += () =>
            {
                Instances.Clear();
                Instance = null;
            };
        }

        /// <summary>
        /// This only wires up the head and the hands; NewtonVR's Awake also detects and starts the
        /// VR SDK integration, which nothing here does.
        /// </summary>
        void Awake()
        {
            Instance = this;
            if (!Instances.Contains(this))
                Instances.Add(this);
            if (Head == null)
            {
                var cam = GetComponentInChildren<Camera>();
                Head = cam != null ? cam.transform : transform;
            }
            if (Hands == null || Hands.Length == 0)
                Hands = GetComponentsInChildren<NVRHand>(true);
            foreach (var hand in Hands)
            {
                if (hand.IsLeft && LeftHand == null)
                    LeftHand = hand;
                if (!hand.IsLeft && RightHand == null)
                    RightHand = hand;
            }
        }

        void OnDestroy()
        {
            Instances.Remove(this);
            if (Instance == this)
                Instance = Instances.Count > 0 ? Instances[Instances.Count - 1] : null;
        }

        // Fork signature: drops the item from every hand's hovering list; with onlyHovering false it is also released.
        public static void DeregisterInteractable(NVRInteractable item, bool onlyHovering)
        {
            foreach (var player in Instances)
            {
                if (player == null || player.Hands == null)
                    continue;
                foreach (var hand in player.Hands)
                {
                    if (hand == null)
                        continue;
                    hand.CurrentlyHoveringOver?.Remove(item);
                    if (!onlyHovering && hand.CurrentlyInteracting == item)
                        hand.EndInteraction(item);
                }
            }
        }
    }
}
