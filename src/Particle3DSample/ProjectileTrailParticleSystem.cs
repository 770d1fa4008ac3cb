/*
 * Configures one particle effect, chosen by the integer type given at construction.
 * InitializeSettings first writes a base set, then applies independent if-blocks keyed on tipo.
 * Each block overwrites only the fields it names, so the result depends on block order. Values
 * below 10 take a shared downward-falling setup, and 3, 4 and 5 then pass through a second block
 * that replaces most of it. The values 100, 1001 to 1004 and 2001 to 2004 each get one full block,
 * and any other value keeps the base set.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Particle3DSample
{
    class ProjectileTrailParticleSystem : ParticleSystem
    {
        /// <summary>
        /// Type code read by InitializeSettings; it selects which of the override blocks apply.
        /// </summary>
        public int tipo=0;
        /// <summary>
        /// Stores the type code. Any int is accepted, and values with no matching block keep the
        /// base settings.
        /// </summary>
        public ProjectileTrailParticleSystem(Game game, Microsoft.Xna.Framework.Content.ContentManager content,int tipoparticula)
            : base(game, content)
        {
            tipo = tipoparticula;
        }

        protected override void InitializeSettings(ParticleSettings settings)
        {
            // Base values for every type: a 300 ms light-blue particle with zero horizontal,
            // vertical and rotation speed ranges, going from a start size of 10 to 15 to an end
            // size of 0 to 9.5. Later blocks overwrite only the fields they set, so any field they
            // skip keeps the value written here.
            settings.MaxParticles = 400;

            settings.Duration = TimeSpan.FromMilliseconds(300);

            settings.DurationRandomness = 0;

            settings.EmitterVelocitySensitivity = 0.1f;

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 0;

            settings.MinVerticalVelocity = 0;
            settings.MaxVerticalVelocity = 0;

            settings.MinColor = new Color(90, 180, 240, 255);
            settings.MaxColor = new Color(110, 200, 255, 255);

            settings.MinRotateSpeed = 0;
            settings.MaxRotateSpeed = 0;

            settings.MinStartSize = 10;
            settings.MaxStartSize = 15;

            settings.MinEndSize = 0;
            settings.MaxEndSize = 9.5f;
            // Matches every value below 10, negatives included, and runs before the separate
            // blocks for 3, 4 and 5, which then overwrite part of it. Velocity ranges and end
            // sizes are not set here, so types 0 to 9 keep zero speed ranges and end at 0 to 9.5
            // after starting at 1 to 2.
            if (tipo < 10)
            {
                settings.TextureName = "hoja";

                settings.Duration = TimeSpan.FromMilliseconds(4000);

                settings.MinStartSize = 1;
                settings.MaxStartSize = 2;
                settings.MaxParticles = 1000;
                
                // The red channel of the minimum colour rises by 20 per type step: tipo 2 gives
                // (40, 255, 0, 255) and tipo 9 gives a red of 180.
                settings.MinColor = new Color(20 * tipo, 255, 0, 255);
                settings.MaxColor = new Color(255, 255, 255, 255);

                settings.MinRotateSpeed = 0;
                settings.MaxRotateSpeed = 2;

                settings.Gravity = new Vector3(0, -50, 0);
            }
            else if (tipo == 100)
            {
                // Type 100 sets a full speed range, 50 to 100 upward and up to 80 sideways,
                // against a downward gravity of 120. Its start and end sizes share the 10 to 20
                // range.
                settings.TextureName = "roble";

                settings.Duration = TimeSpan.FromMilliseconds(2000);

                settings.MinStartSize = 10;
                settings.MaxStartSize = 20;

                settings.MinEndSize = 10;
                settings.MaxEndSize = 20;

                settings.MaxParticles = 1000;

                settings.MinColor = new Color(100, 100, 0, 150);
                settings.MaxColor = new Color(155, 255, 0, 155);

                settings.MinRotateSpeed = 1;
                settings.MaxRotateSpeed = 5;

                settings.Gravity = new Vector3(0, -120, 0);

                settings.MinHorizontalVelocity = 0;
                settings.MaxHorizontalVelocity = 80;
                settings.MinVerticalVelocity = 50;
                settings.MaxVerticalVelocity = 100;
            }
            // Type 3 is also matched by the tipo < 10 block above. That block's 4000 ms Duration
            // is not overwritten here, so type 3 lasts 4000 ms, while everything else that block
            // set is replaced.
            if (tipo == 3)
            {
                settings.TextureName = "particulalava";

                settings.MinStartSize = 40;
                settings.MaxStartSize = 60;

                settings.MinEndSize = 200;
                settings.MaxEndSize = 320;

                settings.MaxParticles = 3000;

                settings.MinColor = new Color(243, 245, 0, 10);
                settings.MaxColor = new Color(250, 250, 0, 50);

                settings.MinRotateSpeed = 1;
                settings.MaxRotateSpeed = 5;

                settings.Gravity = new Vector3(0, -50, 0);

                settings.MinHorizontalVelocity = 0;
                settings.MaxHorizontalVelocity = 45;
                settings.MinVerticalVelocity = 10;
                settings.MaxVerticalVelocity = 25;
            }

            // Gravity is the only field of the tipo < 10 block left untouched here, so type 4
            // keeps its downward pull of 50.
            if (tipo == 4)
            {
                settings.Duration = TimeSpan.FromMilliseconds(100000);

                settings.TextureName = "humo";

                settings.MinStartSize = 8040;
                settings.MaxStartSize = 8160;

                settings.MinEndSize = 12000;
                settings.MaxEndSize = 12220;

                settings.MaxParticles = 3000;

                settings.MinColor = new Color(243, 250, 255, 5);
                settings.MaxColor = new Color(250, 255, 255, 10);

                settings.MinRotateSpeed = 0;
                settings.MaxRotateSpeed = 0;

                settings.MinHorizontalVelocity = 0;
                settings.MaxHorizontalVelocity = 5;
                settings.MinVerticalVelocity = 1;
                settings.MaxVerticalVelocity = 2;
            }
            // Type 5 overwrites every field the tipo < 10 block set, zeroing Gravity as well. With
            // all speed ranges also zero and matching start and end size ranges of 140 to 160, its
            // particles keep about one size for their 100-second lifetime.
            if (tipo == 5)
            {
                settings.Duration = TimeSpan.FromMilliseconds(100000);

                settings.TextureName = "fire";

                settings.MinStartSize = 140;
                settings.MaxStartSize = 160;

                settings.MinEndSize = 140;
                settings.MaxEndSize = 160;

                settings.MaxParticles = 3000;

                settings.MinColor = new Color(243, 255, 255, 240);
                settings.MaxColor = new Color(250, 255, 255, 250);

                settings.MinRotateSpeed = 0;
                settings.MaxRotateSpeed = 0;

                settings.Gravity = new Vector3(0, 0, 0);

                settings.MinHorizontalVelocity = 0;
                settings.MaxHorizontalVelocity = 0;
                settings.MinVerticalVelocity = 0;
                settings.MaxVerticalVelocity = 0;
            }



            // Types 1001 to 1004 share one layout and differ only in colour, apart from 1002. Each
            // lasts 2000 ms, grows from 10 to 12 to an end of 12 to 14, and launches up to 50
            // sideways and 50 upward under a downward gravity of 100. Being 10 or more, they skip
            // the tipo < 10 block, so DurationRandomness and EmitterVelocitySensitivity come from
            // the base set.
            if (tipo == 1001)
            {

                settings.Duration = TimeSpan.FromMilliseconds(2000);

                settings.TextureName = "hoja";

                settings.MinStartSize = 10;
                settings.MaxStartSize = 12;

                settings.MinEndSize = 12;
                settings.MaxEndSize = 14;

                settings.MaxParticles = 3000;

                settings.MinColor = new Color(0, 243, 0, 240);
                settings.MaxColor = new Color(0, 255, 0, 250);

                settings.MinRotateSpeed = 0;
                settings.MaxRotateSpeed = 2;

                settings.Gravity = new Vector3(0, -100, 0);

                settings.MinHorizontalVelocity = 0;
                settings.MaxHorizontalVelocity = 50;
                settings.MinVerticalVelocity = 0;
                settings.MaxVerticalVelocity = 50;
            }

            // Compared with 1001, type 1002 has half the lifetime at 1000 ms, twice the particle
            // cap at 6000, and twice the sideways speed range, up to 100.
            if (tipo == 1002)
            {
                settings.Duration = TimeSpan.FromMilliseconds(1000);

                settings.TextureName = "hoja";

                settings.MinStartSize = 10;
                settings.MaxStartSize = 12;

                settings.MinEndSize = 12;
                settings.MaxEndSize = 14;

                settings.MaxParticles = 6000;

                settings.MinColor = new Color(243, 0, 0, 240);
                settings.MaxColor = new Color(255, 0, 0, 250);

                settings.MinRotateSpeed = 0;
                settings.MaxRotateSpeed = 2;

                settings.Gravity = new Vector3(0, -100, 0);

                settings.MinHorizontalVelocity = 0;
                settings.MaxHorizontalVelocity = 100;
                settings.MinVerticalVelocity = 0;
                settings.MaxVerticalVelocity = 50;
            }

            if (tipo == 1003)
            {
                settings.Duration = TimeSpan.FromMilliseconds(2000);

                settings.TextureName = "hoja";

                settings.MinStartSize = 10;
                settings.MaxStartSize = 12;

                settings.MinEndSize = 12;
                settings.MaxEndSize = 14;

                settings.MaxParticles = 3000;

                settings.MinColor = new Color(0, 0, 243, 240);
                settings.MaxColor = new Color(0, 0, 250, 250);

                settings.MinRotateSpeed = 0;
                settings.MaxRotateSpeed = 2;

                settings.Gravity = new Vector3(0, -100, 0);

                settings.MinHorizontalVelocity = 0;
                settings.MaxHorizontalVelocity = 50;
                settings.MinVerticalVelocity = 0;
                settings.MaxVerticalVelocity = 50;
            }

            if (tipo == 1004)
            {
                settings.Duration = TimeSpan.FromMilliseconds(2000);

                settings.TextureName = "hoja";

                settings.MinStartSize = 10;
                settings.MaxStartSize = 12;

                settings.MinEndSize = 12;
                settings.MaxEndSize = 14;

                settings.MaxParticles = 3000;

                settings.MinColor = new Color(243, 250, 250, 240);
                settings.MaxColor = new Color(250, 255, 255, 250);

                settings.MinRotateSpeed = 0;
                settings.MaxRotateSpeed = 2;

                settings.Gravity = new Vector3(0, -100, 0);

                settings.MinHorizontalVelocity = 0;
                settings.MaxHorizontalVelocity = 50;
                settings.MinVerticalVelocity = 0;
                settings.MaxVerticalVelocity = 50;
            }

            // Types 2001 to 2004 repeat one layout with different colours. Each lasts 3000 ms,
            // grows from 20 to 22 to an end of 22 to 24, and has an upward speed range reaching
            // 500, ten times that of the 1000 series, under the same gravity of 100.
            if (tipo == 2001)
            {
                settings.Duration = TimeSpan.FromMilliseconds(3000);

                settings.TextureName = "hoja";

                settings.MinStartSize = 20;
                settings.MaxStartSize = 22;

                settings.MinEndSize = 22;
                settings.MaxEndSize = 24;

                settings.MaxParticles = 3000;

                settings.MinColor = new Color(250, 203, 0, 240);
                settings.MaxColor = new Color(255, 255, 0, 250);

                settings.MinRotateSpeed = 0;
                settings.MaxRotateSpeed = 2;

                settings.Gravity = new Vector3(0, -100, 0);

                settings.MinHorizontalVelocity = 0;
                settings.MaxHorizontalVelocity = 50;
                settings.MinVerticalVelocity = 0;
                settings.MaxVerticalVelocity = 500;
            }

            if (tipo == 2002)
            {
                settings.Duration = TimeSpan.FromMilliseconds(3000);

                settings.TextureName = "hoja";

                settings.MinStartSize = 20;
                settings.MaxStartSize = 22;

                settings.MinEndSize = 22;
                settings.MaxEndSize = 24;

                settings.MaxParticles = 3000;

                settings.MinColor = new Color(203, 0, 0, 240);
                settings.MaxColor = new Color(255, 0, 0, 250);

                settings.MinRotateSpeed = 0;
                settings.MaxRotateSpeed = 2;

                settings.Gravity = new Vector3(0, -100, 0);

                settings.MinHorizontalVelocity = 0;
                settings.MaxHorizontalVelocity = 50;
                settings.MinVerticalVelocity = 0;
                settings.MaxVerticalVelocity = 500;
            }

            if (tipo == 2003)
            {
                settings.Duration = TimeSpan.FromMilliseconds(3000);

                settings.TextureName = "hoja";

                settings.MinStartSize = 20;
                settings.MaxStartSize = 22;

                settings.MinEndSize = 22;
                settings.MaxEndSize = 24;

                settings.MaxParticles = 3000;

                settings.MinColor = new Color(215, 100, 0, 240);
                settings.MaxColor = new Color(255, 105, 0, 250);

                settings.MinRotateSpeed = 0;
                settings.MaxRotateSpeed = 2;

                settings.Gravity = new Vector3(0, -100, 0);

                settings.MinHorizontalVelocity = 0;
                settings.MaxHorizontalVelocity = 50;
                settings.MinVerticalVelocity = 0;
                settings.MaxVerticalVelocity = 500;
            }

            // With MinColor (13, 0, 250) and MaxColor (20, 0, 255), type 2004 is the blue member
            // of the series; its alpha spans 240 to 250 as in the others.
            if (tipo == 2004)
            {
                settings.Duration = TimeSpan.FromMilliseconds(3000);

                settings.TextureName = "hoja";

                settings.MinStartSize = 20;
                settings.MaxStartSize = 22;

                settings.MinEndSize = 22;
                settings.MaxEndSize = 24;

                settings.MaxParticles = 3000;

                settings.MinColor = new Color(13, 0, 250, 240);
                settings.MaxColor = new Color(20, 0, 255, 250);

                settings.MinRotateSpeed = 0;
                settings.MaxRotateSpeed = 2;

                settings.Gravity = new Vector3(0, -100, 0);

                settings.MinHorizontalVelocity = 0;
                settings.MaxHorizontalVelocity = 50;
                settings.MinVerticalVelocity = 0;
                settings.MaxVerticalVelocity = 500;
            }
        }
    }
}
