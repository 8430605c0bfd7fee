// Stand-in for the Microsoft XNA Framework 3.1 (Microsoft.Xna.Framework.GamerServices). There is no
// Xbox LIVE here: the guide shows nothing, the marketplace sells nothing and the game answers as
// unpaid (trial) unless a test's own call sets Guide.SimulateTrialMode to false. The storage
// selector completes at once with a device. No gamer is signed in unless a test signs one in.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }

    public static class Guide
    {
        static Guide()
        {
            SimulateTrialMode = true;
        }

        /// <summary>
        /// False unless a test opens the guide by setting it.
        /// </summary>
        public static bool IsVisible { get; set; }
        public static bool SimulateTrialMode { get; set; }
        public static bool IsTrialMode { get { return SimulateTrialMode; } }

        public static void ShowMarketplace(PlayerIndex player) { }
        public static void ShowSignIn(int paneCount, bool onlineOnly) { }

        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            IAsyncResult result = Task.CompletedTask;
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return new StorageDevice();
        }
    }

    public abstract class Gamer
    {
        internal static List<SignedInGamer> SignedInList = new List<SignedInGamer>();

        public static SignedInGamerCollection SignedInGamers = new SignedInGamerCollection(SignedInList);
        public string Gamertag { get; protected set; }
    }

    public class SignedInGamer : Gamer
    {
        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedOutEventArgs> SignedOut;

        public PlayerIndex PlayerIndex { get; private set; }

        private SignedInGamer(string gamertag, PlayerIndex playerIndex)
        {
            Gamertag = gamertag;
            PlayerIndex = playerIndex;
        }

        /// <summary>
        /// Not in XNA: signs a gamer in on a pad, for tests.
        /// </summary>
        public static SignedInGamer SignIn(string gamertag, PlayerIndex playerIndex)
        {
            SignedInGamer gamer = new SignedInGamer(gamertag, playerIndex);
            SignedInList.Add(gamer);
            if (SignedIn != null)
            {
                SignedIn(null, new SignedInEventArgs { Gamer = gamer });
            }
            return gamer;
        }

        /// <summary>
        /// Not in XNA: signs the gamer out again.
        /// </summary>
        public void SignOut()
        {
            SignedInList.Remove(this);
            if (SignedOut != null)
            {
                SignedOut(null, new SignedOutEventArgs { Gamer = this });
            }
        }
    }

    public class SignedInGamerCollection : ReadOnlyCollection<SignedInGamer>
    {
        internal SignedInGamerCollection(IList<SignedInGamer> gamers) : base(gamers) { }
    }

    public class SignedInEventArgs : EventArgs
    {
        public SignedInGamer Gamer { get; internal set; }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedInGamer Gamer { get; internal set; }
    }
}
