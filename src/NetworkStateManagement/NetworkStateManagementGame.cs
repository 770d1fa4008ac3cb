/*
 * Sets up the game window and shared services: a 1280x720 back buffer, a fixed time step, and the
 * screen manager with a logo screen as the first screen. It also adds the message display and
 * gamer services components, and sets the save device used by perfil. Accepted network invites are
 * handed to NetworkSessionComponent along with the screen manager. Draw only clears to black and
 * lets the registered components draw.
 */
#region Using Statements
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Net;

using EasyStorage;
#endregion

namespace NetworkStateManagement
{
    public class NetworkStateManagementGame : Game
    {
        private GraphicsDeviceManager graphics;
        ScreenManager screenManager;

        public NetworkStateManagementGame()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            graphics.PreferredBackBufferHeight = 720;
            graphics.PreferredBackBufferWidth = 1280;

            this.IsFixedTimeStep = true;

            // 33 ms per step gives about 30.3 updates per second, so the rate is close to 30 but
            // not exact.
            TargetElapsedTime = new TimeSpan(0, 0, 0, 0, 33); //30 fps

            screenManager = new ScreenManager(this);
            Components.Add(screenManager);

            Components.Add(new MessageDisplayComponent(this));

            Components.Add(new GamerServicesComponent(this));

            // The shared save device perfil saves and loads the profile through.
            perfil.SaveDevice = new SharedSaveDevice();

            screenManager.AddScreen(new logoscreen(), null);

            // The anonymous handler captures screenManager, so every accepted invite is routed
            // through this same manager.
            NetworkSession.InviteAccepted += delegate(object sender, InviteAcceptedEventArgs e)
     {
         NetworkSessionComponent.InviteAccepted(screenManager, e);
     };
        }

        void OnPreparingDeviceSettings(object sender, PreparingDeviceSettingsEventArgs e)
        {
            foreach (GraphicsAdapter adapter in GraphicsAdapter.Adapters)
            {
                if (adapter.Description.Contains("PerfHUD"))
                {
                    e.GraphicsDeviceInformation.Adapter = adapter;
                    GraphicsAdapter.UseReferenceDevice = true;
                    break;
                }
            }
        }

        protected override void Draw(GameTime gameTime)
        {
            // Clearing before base.Draw lets the screens and components drawn by the base call
            // paint over a black background.
            graphics.GraphicsDevice.Clear(Color.Black);

            base.Draw(gameTime);
        }
    }
}
