// Stand-in for the XNA GamerServicesComponent, which runs the Xbox host services each frame. Here
// it starts and feeds the controller stand-in (stubs/Controller) and reports an accepted invite
// when a signed-in player newly presses the Guide button.
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        readonly bool[] guideWasDown = new bool[4];

        public GamerServicesComponent(Game game)
            : base(game)
        {
        }

        public override void Initialize()
        {
            VirtualGamePad.Attach();
            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            VirtualGamePad.Feed();

            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
            {
                bool guideDown = GamePad.GetState(i).IsButtonDown(Buttons.BigButton);
                SignedInGamer gamer = Gamer.SignedInGamers[i];
                if (guideDown && !guideWasDown[(int)i] && gamer != null)
                    NetworkSession.AcceptInvite(gamer);
                guideWasDown[(int)i] = guideDown;
            }

            base.Update(gameTime);
        }
    }
}
