/*
 * Declares one parameterless setup call, Initialize, for implementing types.
 */
namespace BravaNex.UIKit
{
    public interface IInitializable
    {
        void Initialize();
    }
}
