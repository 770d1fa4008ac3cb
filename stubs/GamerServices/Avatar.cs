// Stand-in for the Xbox avatar services (XNA GamerServices): avatar descriptions as byte blobs,
// the preset animations and the renderer. The console's avatar renderer is not rebuilt, so
// AvatarRenderer draws nothing.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum AvatarBodyType
    {
        Male,
        Female
    }

    public enum AvatarAnimationPreset
    {
        Idle1,
        Taunt,
        Sit,
        SitIpod
    }

    public enum AvatarEye
    {
        Neutral
    }

    public enum AvatarEyebrow
    {
        Neutral
    }

    public enum AvatarMouth
    {
        Neutral
    }

    public struct AvatarExpression
    {
        public AvatarEye LeftEye { get; set; }
        public AvatarEye RightEye { get; set; }
        public AvatarEyebrow LeftEyebrow { get; set; }
        public AvatarEyebrow RightEyebrow { get; set; }
        public AvatarMouth Mouth { get; set; }
    }

    /// <summary>
    /// What an avatar looks like, as the 1021 bytes the console uses. Here the first byte gives
    /// the body type (even: male) and the second the height, 1.5 to 1.9.
    /// </summary>
    public class AvatarDescription
    {
        const int DescriptionLength = 1021;
        const int BodyTypeByte = 0;
        const int HeightByte = 1;

        static readonly Random random = new Random();

        readonly byte[] description;

        public AvatarDescription(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            description = (byte[])data.Clone();
        }

        public byte[] Description
        {
            get { return (byte[])description.Clone(); }
        }

        public bool IsValid
        {
            get { return description.Length == DescriptionLength; }
        }

        public AvatarBodyType BodyType
        {
            get
            {
                if (!IsValid)
                    return AvatarBodyType.Male;
                return description[BodyTypeByte] % 2 == 0 ? AvatarBodyType.Male : AvatarBodyType.Female;
            }
        }

        /// <summary>
        /// Height in metres; 0 for an invalid description.
        /// </summary>
        public float Height
        {
            get
            {
                if (!IsValid)
                    return 0f;
                return 1.5f + 0.4f * description[HeightByte] / 255f;
            }
        }

        public static AvatarDescription CreateRandom()
        {
            byte[] data = new byte[DescriptionLength];
            lock (random)
                random.NextBytes(data);
            return new AvatarDescription(data);
        }

        /// <summary>
        /// Gives the gamer's avatar at once; each gamer keeps the one first made for it.
        /// </summary>
        public static IAsyncResult BeginGetFromGamer(Gamer gamer, AsyncCallback callback, object state)
        {
            if (gamer == null)
                throw new ArgumentNullException("gamer");
            if (gamer.avatar == null)
                gamer.avatar = CreateRandom();
            return CompletedResult.Complete(gamer.avatar, callback, state);
        }

        public static AvatarDescription EndGetFromGamer(IAsyncResult result)
        {
            return (AvatarDescription)CompletedResult.ValueOf(result);
        }
    }

    public interface IAvatarAnimation
    {
        ReadOnlyCollection<Matrix> BoneTransforms { get; }
        TimeSpan CurrentPosition { get; set; }
        AvatarExpression Expression { get; }
        TimeSpan Length { get; }
        void Update(TimeSpan elapsedAnimationTime, bool loop);
    }

    /// <summary>
    /// A preset animation: its clock runs over a few seconds; every bone stays at rest.
    /// </summary>
    public class AvatarAnimation : IAvatarAnimation
    {
        static readonly TimeSpan length = TimeSpan.FromSeconds(4);

        readonly ReadOnlyCollection<Matrix> boneTransforms;
        TimeSpan currentPosition;

        public AvatarAnimation(AvatarAnimationPreset preset)
        {
            Matrix[] bones = new Matrix[AvatarRenderer.BoneCount];
            for (int i = 0; i < bones.Length; i++)
                bones[i] = Matrix.Identity;
            boneTransforms = new ReadOnlyCollection<Matrix>(bones);
        }

        public ReadOnlyCollection<Matrix> BoneTransforms { get { return boneTransforms; } }
        public AvatarExpression Expression { get { return new AvatarExpression(); } }
        public TimeSpan Length { get { return length; } }

        public TimeSpan CurrentPosition
        {
            get { return currentPosition; }
            set { currentPosition = value; }
        }

        /// <summary>
        /// Moves the clock on; with loop it wraps over Length, otherwise it stops at the end.
        /// </summary>
        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            currentPosition += elapsedAnimationTime;
            if (loop)
                currentPosition = TimeSpan.FromTicks(currentPosition.Ticks % length.Ticks);
            else if (currentPosition > length)
                currentPosition = length;
        }
    }

    /// <summary>
    /// Holds what the game sets; drawing an avatar is not supported on the PC.
    /// </summary>
    public class AvatarRenderer : IDisposable
    {
        public const int BoneCount = 71;

        public AvatarRenderer(AvatarDescription description)
        {
            if (description == null)
                throw new ArgumentNullException("description");
        }

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }

        public void Draw(IAvatarAnimation animation)
        {
        }

        /// <summary>Holds no device resources here, so there is nothing to release.</summary>
        public void Dispose()
        {
        }

        public void Draw(IList<Matrix> bones, AvatarExpression expression)
        {
        }
    }
}

