// Part of the game's own code that the module calls: an object whose state the network view sends.
using UnityEngine;

namespace SeltaVel.Core.Networking
{
    public interface ISerialisedOverNetwork
    {
        void WriteStream(BitStream stream);

        void ReadStream(BitStream stream, double time);
    }
}
