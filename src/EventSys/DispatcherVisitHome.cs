/*
 * Hooks the home-visit screen into the event key registry. Awake caches the WorldVisitHome
 * singleton and registers a change_party_idx handler, which OnDestroy unregisters, and Start plays
 * the lobby music.
 */
using UnityEngine;

namespace EventSys
{
    public class DispatcherVisitHome : DispatcherPopup
    {
        private WorldVisitHome world = null;

        public DispatcherVisitHome()
        {
        }

        override protected void Awake()
        {
            base.Awake();
            _init();
        }

        void _init()
        {
            this.world = WorldVisitHome.single;

            EventSys.EventKey.RegisterRunable("change_party_idx", EventChangePartyIdx);
        }

        override protected void Start()
        {
            base.Start();
            // 배경음악.
            ContainerSys.MusicContainer.single.Play(ContainerSys.MusicContainer.MusicName.Lobby);
        }

        override protected void OnDestroy()
        {
            base.OnDestroy();
            EventSys.EventKey.UnregisterRunable("change_party_idx");
        }

        void EventChangePartyIdx(Transform transUnit, EventKey key)
        {
            // A first command of right moves one way, and any other value moves the other.
            this.world.ChangeParty(key.cmds[0] == "right");
        }
    }
}
