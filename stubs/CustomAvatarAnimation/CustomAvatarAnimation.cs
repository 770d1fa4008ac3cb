// Stand-in for the CustomAvatarAnimation runtime library (the XNA custom avatar animation sample's
// clips and player) and its content reader. A clip .xnb holds, after the reader header, in this
// order (little-endian, strings as BinaryWriter writes them):
//   string Name; long Length (ticks);
//   int keyframe count; each: int bone, long time (ticks), 16 floats transform (M11, M12 ... M44);
//   int expression keyframe count; each: long time (ticks), int LeftEye, int LeftEyebrow,
//   int Mouth, int RightEye, int RightEyebrow.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;

namespace CustomAvatarAnimation
{
    /// <summary>
    /// The pose of one bone at one time, relative to its rest pose.
    /// </summary>
    public class Keyframe
    {
        public int Bone;
        public TimeSpan Time;
        public Matrix Transform;

        public Keyframe(int bone, TimeSpan time, Matrix transform)
        {
            Bone = bone;
            Time = time;
            Transform = transform;
        }
    }

    /// <summary>
    /// The face from Time on, until the next expression keyframe.
    /// </summary>
    public class AvatarExpressionKeyFrame
    {
        public TimeSpan Time;
        public AvatarExpression Expression;

        public AvatarExpressionKeyFrame(TimeSpan time, AvatarExpression expression)
        {
            Time = time;
            Expression = expression;
        }
    }

    /// <summary>
    /// A clip as loaded from content.
    /// </summary>
    public class CustomAvatarAnimationData
    {
        public string Name;
        public TimeSpan Length;
        public List<Keyframe> Keyframes;
        public List<AvatarExpressionKeyFrame> ExpressionKeyframes;

        public CustomAvatarAnimationData(string name, TimeSpan length, List<Keyframe> keyframes,
                                         List<AvatarExpressionKeyFrame> expressionKeyframes)
        {
            Name = name;
            Length = length;
            Keyframes = keyframes;
            ExpressionKeyframes = expressionKeyframes;
        }
    }

    /// <summary>
    /// Reads the clip layout described at the top of this file.
    /// </summary>
    public class CustomAvatarAnimationDataReader : ContentTypeReader<CustomAvatarAnimationData>
    {
        protected override CustomAvatarAnimationData Read(ContentReader input, CustomAvatarAnimationData existingInstance)
        {
            string name = input.ReadString();
            TimeSpan length = TimeSpan.FromTicks(input.ReadInt64());

            int count = input.ReadInt32();
            List<Keyframe> keyframes = new List<Keyframe>(count);
            for (int i = 0; i < count; i++)
            {
                int bone = input.ReadInt32();
                TimeSpan time = TimeSpan.FromTicks(input.ReadInt64());
                keyframes.Add(new Keyframe(bone, time, input.ReadMatrix()));
            }

            count = input.ReadInt32();
            List<AvatarExpressionKeyFrame> expressions = new List<AvatarExpressionKeyFrame>(count);
            for (int i = 0; i < count; i++)
            {
                TimeSpan time = TimeSpan.FromTicks(input.ReadInt64());
                AvatarExpression expression = new AvatarExpression();
                expression.LeftEye = (AvatarEye)input.ReadInt32();
                expression.LeftEyebrow = (AvatarEyebrow)input.ReadInt32();
                expression.Mouth = (AvatarMouth)input.ReadInt32();
                expression.RightEye = (AvatarEye)input.ReadInt32();
                expression.RightEyebrow = (AvatarEyebrow)input.ReadInt32();
                expressions.Add(new AvatarExpressionKeyFrame(time, expression));
            }

            return new CustomAvatarAnimationData(name, length, keyframes, expressions);
        }
    }

    /// <summary>
    /// Plays a clip: the bone transforms are interpolated between each bone's keyframes around
    /// CurrentPosition (bones without keyframes stay at rest), and the expression is that of the
    /// last expression keyframe reached.
    /// </summary>
    public class CustomAvatarAnimationPlayer : IAvatarAnimation
    {
        readonly string name;
        readonly TimeSpan length;
        // Each bone's keyframes, in time order.
        readonly List<Keyframe>[] porHueso = new List<Keyframe>[AvatarRenderer.BoneCount];
        readonly List<AvatarExpressionKeyFrame> expresiones;

        readonly Matrix[] huesos = new Matrix[AvatarRenderer.BoneCount];
        readonly ReadOnlyCollection<Matrix> boneTransforms;
        AvatarExpression expression;
        TimeSpan currentPosition;

        public CustomAvatarAnimationPlayer(string name, TimeSpan length, IList<Keyframe> keyframes,
                                           IList<AvatarExpressionKeyFrame> expressionKeyframes)
        {
            this.name = name;
            this.length = length;
            for (int i = 0; i < porHueso.Length; i++)
                porHueso[i] = new List<Keyframe>();
            foreach (Keyframe k in keyframes)
                porHueso[k.Bone].Add(k);
            foreach (List<Keyframe> lista in porHueso)
                lista.Sort((a, b) => a.Time.CompareTo(b.Time));
            expresiones = new List<AvatarExpressionKeyFrame>(expressionKeyframes);
            expresiones.Sort((a, b) => a.Time.CompareTo(b.Time));

            boneTransforms = new ReadOnlyCollection<Matrix>(huesos);
            pose();
        }

        public ReadOnlyCollection<Matrix> BoneTransforms { get { return boneTransforms; } }
        public AvatarExpression Expression { get { return expression; } }
        public TimeSpan Length { get { return length; } }

        /// <summary>
        /// Setting it moves the pose there at once (wrapped into the clip's length).
        /// </summary>
        public TimeSpan CurrentPosition
        {
            get { return currentPosition; }
            set
            {
                currentPosition = value;
                Update(TimeSpan.Zero, true);
            }
        }

        /// <summary>
        /// Moves on by elapsedAnimationTime; past the end it wraps round with loop, and stays on
        /// the last pose without.
        /// </summary>
        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            currentPosition += elapsedAnimationTime;
            if (length <= TimeSpan.Zero)
                currentPosition = TimeSpan.Zero;
            else if (loop)
            {
                currentPosition = TimeSpan.FromTicks(currentPosition.Ticks % length.Ticks);
                if (currentPosition < TimeSpan.Zero)
                    currentPosition += length;
            }
            else if (currentPosition > length)
                currentPosition = length;
            pose();
        }

        void pose()
        {
            for (int h = 0; h < huesos.Length; h++)
            {
                List<Keyframe> lista = porHueso[h];
                if (lista.Count == 0)
                {
                    huesos[h] = Matrix.Identity;
                    continue;
                }
                // The last keyframe at or before the position, and the one after it.
                int i = 0;
                while (i + 1 < lista.Count && lista[i + 1].Time <= currentPosition)
                    i++;
                Keyframe antes = lista[i];
                if (i + 1 == lista.Count || currentPosition <= antes.Time)
                {
                    huesos[h] = antes.Transform;
                    continue;
                }
                Keyframe despues = lista[i + 1];
                float t = (float)((currentPosition - antes.Time).Ticks / (double)(despues.Time - antes.Time).Ticks);
                huesos[h] = interpolar(antes.Transform, despues.Transform, t);
            }

            expression = new AvatarExpression();
            foreach (AvatarExpressionKeyFrame e in expresiones)
            {
                if (e.Time > currentPosition)
                    break;
                expression = e.Expression;
            }
        }

        // Scale and translation in a straight line, rotation along the sphere.
        static Matrix interpolar(Matrix a, Matrix b, float t)
        {
            Vector3 escalaA, escalaB, posA, posB;
            Quaternion rotA, rotB;
            if (!a.Decompose(out escalaA, out rotA, out posA) || !b.Decompose(out escalaB, out rotB, out posB))
                return Matrix.Lerp(a, b, t);
            return Matrix.CreateScale(Vector3.Lerp(escalaA, escalaB, t)) *
                   Matrix.CreateFromQuaternion(Quaternion.Slerp(rotA, rotB, t)) *
                   Matrix.CreateTranslation(Vector3.Lerp(posA, posB, t));
        }
    }
}
