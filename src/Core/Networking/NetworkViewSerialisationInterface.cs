// Part of the game's own code that the module calls: the objects that the network view serialises, by id.
using System.Collections.Generic;
using UnityEngine;

namespace SeltaVel.Core.Networking
{
    public static class NetworkViewSerialisationInterface
    {
        private static readonly Dictionary<int, ISerialisedOverNetwork> Objects = new Dictionary<int, ISerialisedOverNetwork>();

        /// <summary>
        /// A later object with the same id replaces the earlier one.
        /// </summary>
        public static void SetSerialisingObject(ISerialisedOverNetwork serialised, int id)
        {
            Objects[id] = serialised;
        }

        /// <summary>
        /// What the host's network view calls for each object: the server writes, clients read
        /// with the time the state was sent.
        /// </summary>
        public static void Serialise(int id, BitStream stream, double timestamp)
        {
            if (stream.isWriting)
            {
                Objects[id].WriteStream(stream);
            }
            else
            {
                Objects[id].ReadStream(stream, timestamp);
            }
        }
    }
}
