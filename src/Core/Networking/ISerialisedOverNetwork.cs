// Stands in for the rest of the game's code: an object whose state the network view sends.
using UnityEngine;

namespace SeltaVel.Core.Networking
{
    public interface ISerialisedOverNetwork
    {
        void WriteStream(BitStream stream);

        void ReadStream(BitStream stream, double time);
    }
}
