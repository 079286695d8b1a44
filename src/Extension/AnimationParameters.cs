/*
 * String constants gathered in one static class; Bite, IsRunning and IsWalking match the bool
 * names the animal code sets on its Animator.
 */
namespace Extension
{
    using UnityEngine;

    public static class AnimationParameters
    {
        public const string Die = "Die", Bark = "Bark", Jump = "Jump", Surprise = "Surprise",
                            LayDown = "LayDown", GetUp = "GetUp", Sit = "Sit", Bite = "Bite",
                            IsRunning = "IsRunning", IsWalking = "IsWalking";
    }
}
