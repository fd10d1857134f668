// Stand-in for the XNA Framework 3.1 gamer services: sign-in and the marketplace are services that
// are not rebuilt. Each connected pad has one local profile, never signed in to Live and never
// allowed to buy; the game is unpaid (IsTrialMode) unless a test sets SimulateTrialMode to false;
// ShowMarketplace opens nothing. The storage selector completes at once with the one device.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game)
        {
        }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get { return false; } }
    }

    public abstract class Gamer
    {
        /// <summary>Stand-in member for tests: connected pads whose profile is signed out.</summary>
        public static readonly HashSet<PlayerIndex> SignedOutPads = new HashSet<PlayerIndex>();

        public string Gamertag { get; protected set; }

        /// <summary>One local profile for each connected pad that is not signed out, in pad order.</summary>
        public static SignedInGamerCollection SignedInGamers
        {
            get
            {
                List<SignedInGamer> gamers = new List<SignedInGamer>();
                for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
                {
                    if (GamePad.GetState(i).IsConnected && !SignedOutPads.Contains(i))
                        gamers.Add(new SignedInGamer(i));
                }
                return new SignedInGamerCollection(gamers);
            }
        }
    }

    public class SignedInGamer : Gamer
    {
        internal SignedInGamer(PlayerIndex index)
        {
            PlayerIndex = index;
            Gamertag = "Player " + ((int)index + 1);
            Privileges = new GamerPrivileges();
        }

        public PlayerIndex PlayerIndex { get; private set; }
        public bool IsSignedInToLive { get { return false; } }
        public GamerPrivileges Privileges { get; private set; }
    }

    public class SignedInGamerCollection : ReadOnlyCollection<SignedInGamer>
    {
        internal SignedInGamerCollection(IList<SignedInGamer> gamers) : base(gamers)
        {
        }

        /// <summary>The profile on that pad, or null when it has none.</summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                foreach (SignedInGamer g in this)
                {
                    if (g.PlayerIndex == index)
                        return g;
                }
                return null;
            }
        }
    }

    public static class Guide
    {
        /// <summary>True: the game is unpaid. Only a test may set it to false.</summary>
        public static bool SimulateTrialMode { get; set; } = true;

        public static bool IsTrialMode { get { return SimulateTrialMode; } }

        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return Task.FromResult(new StorageDevice());
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return ((Task<StorageDevice>)result).Result;
        }
    }
}
