using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using EasyStorage;


namespace NetworkStateManagement
{
    /// <summary>
    /// The lobby screen is shown while gathering players for a
    /// networked game session. It displays the names of the players
    /// currently participating in the session and provides a way
    /// to mark yourself ready to start.
    /// </summary>
    internal class LobbyScreen : GameScreen
    {
        #region Properties

        NetworkSession networkSession;

        /// <summary>
        /// Packet type tag, written as the first Int32 of every packet; recepcion dispatches on it,
        /// so the two tags must differ.
        /// </summary>
        const int PaqueteAvatar = 15;
        const int PaqueteNivel = 20;

        PacketReader packetReader = new PacketReader();
        PacketWriter packetWriter = new PacketWriter();
        /// <summary>
        /// One slot per index in AllGamers, so it only covers the first eight gamers in that list.
        /// </summary>
        bool[] avatarenviado = new bool[8];
        /// <summary>
        /// Gamer count seen on the previous Update; any change, whether a join or a leave, triggers
        /// a resend of the avatar and the level.
        /// </summary>
        int jugadoresantes = 0;
        int CieloHora = 1;
        /// <summary>
        /// Counted in Update calls, not seconds, and reset to 30 on every level send.
        /// </summary>
        int pausaenvio = 30; // pausa tras enviar el nivel antes de que el host pueda empezar la partida

        Texture2D isReadyTexture;
        Texture2D hasVoiceTexture;
        Texture2D isTalkingTexture;
        Texture2D voiceMutedTexture;
        Texture2D botonX;
        Texture2D korona;
        Texture2D korona2;
        Texture2D korona3;
        Texture2D fondo;

        /// <summary>
        /// Indexed by tipocielo - 1, so tipocielo runs from 1 to 6; recepcion checks received
        /// values against this length.
        /// </summary>
        string[] nombrehora={"Morning", "Afternoon", "Sunset", "Noon", "Night", "random"};

        #endregion


        #region Initialization


        /// <summary>
        /// Constructs the lobby screen.
        /// </summary>
        public LobbyScreen(NetworkSession networkSession)
        {
            this.networkSession = networkSession;

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);
        }


        /// <summary>
        /// Loads the content.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;

            isReadyTexture = content.Load<Texture2D>("screens/chat_ready");
            hasVoiceTexture = content.Load<Texture2D>("screens/chat_able");
            isTalkingTexture = content.Load<Texture2D>("screens/chat_talking");
            voiceMutedTexture = content.Load<Texture2D>("screens/chat_mute");

            botonX=content.Load<Texture2D>("menu//X");
            korona=content.Load<Texture2D>("menu/korona");
            korona2 = content.Load<Texture2D>("menu/korona2");
            korona3 = content.Load<Texture2D>("menu/korona3");
            fondo = content.Load<Texture2D>("fin");


            float minuto = DateTime.Now.Minute % 30;
            if (minuto < 5) CieloHora = 1;
            else if (minuto < 10) CieloHora = 2;
            else if (minuto < 15) CieloHora = 5;
            else if (minuto < 20) CieloHora = 3;
            else if (minuto < 25) CieloHora = 4;
            else CieloHora = 5;

        }


        #endregion


        #region Update and Draw


        /// <summary>
        /// Updates the lobby screen.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            ScreenManager.lobbyjugadores = true;

            if (!IsExiting)
            {
                // Setting both flags here makes envio, called just below, resend the avatar and
                // level in this same frame.
                if (networkSession.AllGamers.Count != jugadoresantes)
                {
                    jugadoresantes = networkSession.AllGamers.Count;
                    ScreenManager.cambionivel = true;
                    ScreenManager.nuevosjugadores= true;
                }

                envio();
                recepcion();


                // Start is blocked until this reaches zero, so after a level change the host waits
                // at least 30 Updates before StartGame.
                if (pausaenvio > 0)
                {
                    pausaenvio--;
                }

                
                // Once the session has started, transition to the actual gameplay.
                if (networkSession.SessionState == NetworkSessionState.Playing)
                {
                    // Every machine loads its own ScreenManager.nivel, which clients took from the
                    // last accepted level packet.
                    ScreenManager.cargarnivel(ScreenManager.nivel);

                    ScreenManager.numerojugadores = 1;
                    ScreenManager.tiempo = 50;
                    ScreenManager.distancia = 300;
                    ScreenManager.estadomenu = 0;
                    ScreenManager.elegido = 100;
                    ScreenManager.eventoelegido = ScreenManager.nivel;

                    // Music
                    ScreenManager.cambiomusica();

                    ScreenManager.tipocarrera = 0;
                    // With blank podium names, DrawGamer's crown checks match no gamer unless a
                    // gamertag is a single space.
                    ScreenManager.primero = " ";
                    ScreenManager.segundo = " ";
                    ScreenManager.tercero = " ";

                    // When the session starts we start the gameplay screen.
                    // Later, if players want to quit, they can return to the lobby.
                    LoadingScreen.Load(ScreenManager, true, null, new GameplayScreen(networkSession));
                }
                // Otherwise test for the host pressing the start button.            
                // The start button can be pressed in two different ways. The normal
                // method is that the host's ready flag is the last to be set. Once
                // all players are marked ready, IsEveryoneReady will become true, and
                // we can start the game from inside our LocalGamer.IsReadyChanged event
                // handler. There is also a force start option, where the host can
                // press the start button regardless of whether all players are ready.
                else if (networkSession.IsHost &&
                    networkSession.IsEveryoneReady)
                {
                    // Start the game once the pause after sending the level has elapsed.
                    // This will change our session state, so Update will start
                    // returning NetworkSessionState.Playing next time.

                    if (pausaenvio == 0)
                    {
                        networkSession.StartGame();
                    }
                }
            }
        }


        /// <summary>
        /// Responds to user input, accepting or cancelling the lobby.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Look up inputs for all active players.
            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
            {
                PlayerIndex playerIndex = gamer.SignedInGamer.PlayerIndex;
                // The out parameter replaces playerIndex with the pad that actually pressed, and
                // later checks reuse it.
                if (input.IsNewButtonPress(Buttons.X, playerIndex, out playerIndex))
                {
                    // Only the host may open the level screen, because only the host sends the
                    // level packet.
                    if (gamer.IsHost)
                    { 
       
                       ScreenManager.AddScreen(new level(), playerIndex);
                       
                    }
                }

                if (input.IsMenuSelect(playerIndex, out playerIndex))
                {
                    HandleMenuSelect(gamer);
                }
                else if (input.IsMenuCancel(playerIndex, out playerIndex))
                {
                    HandleMenuCancel(gamer);
                }
            }
        }


        /// <summary>
        /// Gives the current gamer a choice between ready and not ready.
        /// </summary>
        void HandleMenuSelect(LocalNetworkGamer gamer)
        {
            // The first press marks the gamer ready; a further press by an already ready host asks
            // to force the start.
            if (!gamer.IsReady)
            {
                // If we are not ready, the start button toggles us to the ready state.
                gamer.IsReady = true;
            }
            else if (gamer.IsHost)
            {
                // If we are already ready, and we are the host, the start button
                // forces the game to start immediately, even if other players
                // have not yet marked themselves as ready.
                MessageBoxScreen confirmStartGame = new MessageBoxScreen(CustomAvatarAnimationSample.Resources.ConfirmForceStartGame);

                // The box can be accepted after the session has already started, so the handler
                // checks the state before calling StartGame.
                confirmStartGame.Accepted += ConfirmStartGameMessageBoxAccepted;

                ScreenManager.AddScreen(confirmStartGame, gamer.SignedInGamer.PlayerIndex);
            }
        }


        /// <summary>
        /// Message box event handler.
        /// </summary>
        void ConfirmStartGameMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
        {
            //  Sets the flag that indicates the host has ended the lobby and wants to start the game
            if (networkSession.SessionState == NetworkSessionState.Lobby)
            {
                networkSession.StartGame();
            }
        }


        /// <summary>
        /// Let the user leave the lobby.
        /// </summary>
        void HandleMenuCancel(LocalNetworkGamer gamer)
        {
            // Back takes two steps: the first press clears ready, and only a press while not ready
            // leaves the session.
            if (gamer.IsReady)
            {
                // If we are ready when the back button is pressed, the first press
                // just switches out of the ready state without actually leaving.
                gamer.IsReady = false;
            }
            else
            {
                // If we are already not ready, the back button leaves the lobby.
                PlayerIndex playerIndex = gamer.SignedInGamer.PlayerIndex;

                NetworkSessionComponent.LeaveSession(ScreenManager, playerIndex);
            }
        }


        /// <summary>
        /// Draws the lobby screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            Vector2 position = new Vector2(100, 110);

            // Make the menu slide into place during transitions, using a
            // power curve to make things look more interesting (this makes
            // the movement slow down as it nears the end).
            float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

            if (ScreenState == ScreenState.TransitionOn)
                position.X -= transitionOffset * 256;
            else
                position.X += transitionOffset * 512;


            spriteBatch.Begin();
            // The 600x363 source area is stretched to 600x450.
            ScreenManager.SpriteBatch.Draw(fondo, new Rectangle(0, 100, 600, 450), new Rectangle(0, 0, 600, 363), Color.White);
            ScreenManager.SpriteBatch.Draw(fondo, new Rectangle(680, 100, 600, 450), new Rectangle(0, 0, 600, 363), Color.White);

            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "Track", new Vector2(700, 150), Color.Yellow);
            // nivel is 1-based; NivelValido applies the same bound to levels received from the
            // host.
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, ScreenManager.nombrecircuito[ScreenManager.nivel-1], new Vector2(710, 200), Color.Red);

            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "Time", new Vector2(720, 250), Color.Yellow);
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, nombrehora[ScreenManager.tipocielo-1], new Vector2(730, 300), Color.Red);
            ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "Track obstacles", new Vector2(740, 350), Color.Yellow);

            if (ScreenManager.obstaculos)
            {
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "YES", new Vector2(750, 400), Color.Red);
            }
            else
            {
                ScreenManager.SpriteBatch.DrawString(ScreenManager.Font, "NO", new Vector2(750, 400), Color.Red);
            }

            int i = 0;



            // the host can press X while on the lobby screen to go to the menu
            // to select the level the group is going to play            
            if (networkSession.IsHost)
            {
                spriteBatch.Draw(botonX, new Rectangle(940,640,40,40), Color.White);
                spriteBatch.DrawString(ScreenManager.Font, "Select level", new Vector2(990, 640), Color.Yellow);
            }



            // Gamers are listed 12 per column; the 13th starts a new column 433 px to the right at
            // y = 150, not at the first column's start of 110.
            foreach (NetworkGamer gamer in networkSession.AllGamers)
            {
                DrawGamer(gamer, position);

                // Move the position to where the next gamer should be drawn
                if (++i == 12)
                {
                    position.X += 433;
                    position.Y = 150;
                }
                else position.Y += ScreenManager.Font.LineSpacing;
            }


            string title = CustomAvatarAnimationSample.Resources.Lobby;
            Vector2 titlePosition = new Vector2(533, 80);
            Vector2 titleOrigin = font.MeasureString(title) / 2;
            Color titleColor = new Color(192, 192, 192) * (TransitionAlpha / 255f);
            float titleScale = 1.25f;

            titlePosition.Y -= transitionOffset * 100;
                      
            spriteBatch.End();

       }

        /// <summary>
        /// Helper draws the gamertag for the given gamer, with its ready,
        /// voice and podium icons.
        /// </summary>
        void DrawGamer(NetworkGamer gamer, Vector2 position)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // Offsets from position: ready icon at (0, 12), voice icon at (34, 12), crown at (78,
            // 0), name at (168, 0).
            const int iconSize = 34;

            Vector2 iconPosition = new Vector2(0, 12);
            Vector2 drawpuntos = new Vector2(iconSize, 0);

            Vector2 iconPosition2 = position + iconPosition;

            // Draw the ready indicator.
            if (gamer.IsReady)
            {
                spriteBatch.Draw(isReadyTexture, iconPosition2, Color.Lime * (TransitionAlpha / 255f));
            }

            iconPosition2 = iconPosition2 + drawpuntos;

            // Draw the voice status indicator.
            if (gamer.IsMutedByLocalUser)
            {
                spriteBatch.Draw(voiceMutedTexture, iconPosition2,
                                 Color.Red * (TransitionAlpha / 255f));
            }
            else if (gamer.IsTalking)
            {
                spriteBatch.Draw(isTalkingTexture, iconPosition2,
                                 Color.Yellow * (TransitionAlpha / 255f));
            }
            else if (gamer.HasVoice)
            {
                spriteBatch.Draw(hasVoiceTexture, iconPosition2,
                                 Color.White * (TransitionAlpha / 255f));
            }


            // Draw the gamer tag.
            string text = gamer.Gamertag;
            Color textcolor = gamer.IsLocal ? Color.Yellow : Color.White;


            // Crowns are matched by gamertag before the host suffix is appended, so the host still
            // matches its podium name.
            if (text == ScreenManager.primero)
            {
                spriteBatch.Draw(korona, new Rectangle((int)position.X + (int)drawpuntos.X*2 +10, (int)position.Y + (int)drawpuntos.Y*2, 60, 30), Color.White);
            }
            else if (text == ScreenManager.segundo)
            {
                spriteBatch.Draw(korona2, new Rectangle((int)position.X + (int)drawpuntos.X *2 +10, (int)position.Y + (int)drawpuntos.Y *2, 60, 30), Color.White);
            }
            else if (text == ScreenManager.tercero)
            {
                spriteBatch.Draw(korona3, new Rectangle((int)position.X + (int)drawpuntos.X *2 +10, (int)position.Y + (int)drawpuntos.Y *2, 60, 30), Color.White);
            }
            


            if (gamer.IsHost)
                text += CustomAvatarAnimationSample.Resources.HostSuffix;


            spriteBatch.DrawString(font, text, position + (drawpuntos * 2) + new Vector2(100,0),
                                       textcolor * (TransitionAlpha / 255f));
        }


        #endregion
        #region Networking




        /// <summary>
        /// Sends this machine's avatar description once per change in gamer count and, on the host,
        /// the level, time of day and obstacles. The counter i counts the local gamers met so far in
        /// AllGamers and selects the LocalGamers entry that sends.
        /// </summary>
        public void envio()
        {
            int i = 0;

            //Esto lo he necesitado por el problema del fondo del nombre y la espera, que no se veían porque no daba tiempo a recibir los datos de todos los jugadores

            for (int j = 0; j < networkSession.AllGamers.Count; j++)
            {

                if (networkSession.AllGamers[j].IsLocal)
                {

                    // The flag is cleared after the first local gamer sends, so one avatar packet
                    // goes out per count change.
                    if (ScreenManager.nuevosjugadores)
                    {

                        // Layout: type, byte count, raw bytes. Write(byte[]) adds no length
                        // prefix, so the explicit count lets the receiver read exactly that many
                        // bytes.
                        packetWriter.Write(PaqueteAvatar); //Primero escribe el paquete y el tamaño para luego poder separarlo
                        packetWriter.Write(ScreenManager.Datos.descripcion.Description.Length);
                        packetWriter.Write(ScreenManager.Datos.descripcion.Description);//esta es la descripción del avatar que se envía

                        ((LocalNetworkGamer)networkSession.LocalGamers[i]).SendData(packetWriter, SendDataOptions.Reliable);


                        avatarenviado[j] = true;
                        ScreenManager.nuevosjugadores = false;
                    }

                    if (networkSession.AllGamers[j].IsHost)
                    {

                        // Level layout: type, nivel, tipocielo, obstaculos. Resetting pausaenvio
                        // makes the host wait before starting.
                        if (ScreenManager.cambionivel) // envía el nivel actual a los demás
                        {
                            pausaenvio = 30;
                            packetWriter.Write(PaqueteNivel);
                            packetWriter.Write(ScreenManager.nivel);
                            packetWriter.Write(ScreenManager.tipocielo);
                            packetWriter.Write(ScreenManager.obstaculos);
                            ((LocalNetworkGamer)networkSession.LocalGamers[i]).SendData(packetWriter, SendDataOptions.Reliable);

                            ScreenManager.cambionivel = false;
                        }


                    }

                    i++;
                }
            }
        }

        /// <summary>
        /// Indexes nombrecircuito to test the range and catches both the array and the list
        /// exception, so it returns false for any out-of-range level.
        /// </summary>
        bool NivelValido(int nive)
        {
            if (nive < 1) return false;
            try
            {
                object circuito = ScreenManager.nombrecircuito[nive - 1];
                return true;
            }
            catch (IndexOutOfRangeException) { return false; }
            catch (ArgumentOutOfRangeException) { return false; }
        }

        public void recepcion()
        {

            // LocalGamers[0] below would throw when the list is empty.
            if (networkSession.LocalGamers.Count > 0) // Sin esto da error, ya que alguna vez no hay gamers locales
            {

                // Recibe los avatares y el nivel del resto de jugadores        
                while (networkSession.LocalGamers[0].IsDataAvailable)
                {
                    NetworkGamer sender;

                    ((LocalNetworkGamer)networkSession.LocalGamers[0]).ReceiveData(packetReader, out sender);


                    for (int i = 0; i < networkSession.AllGamers.Count; i++)
                    {

                        // The sender is matched by gamertag to find its index, and avataresonline
                        // is filled at that same AllGamers position. Packets from a sender not in
                        // AllGamers are dropped unread.
                        if (networkSession.AllGamers[i].Gamertag == sender.Gamertag)
                        {

                            int messageType = packetReader.ReadInt32();
                            if (messageType == PaqueteAvatar) // paquete con la descripción del avatar
                            {
                                int longitud = packetReader.ReadInt32();
                                // A negative length, or one larger than the bytes left in the
                                // packet, skips the packet instead of reading past its end.
                                if (longitud >= 0 && longitud <= packetReader.Length - packetReader.Position)
                                {
                                    byte[] descripcion = packetReader.ReadBytes(longitud);

                                    AvatarDescription descargado = new AvatarDescription(descripcion);
                                    // An invalid description leaves the previously stored avatar
                                    // for that slot.
                                    if (descargado.IsValid)
                                    {
                                        ScreenManager.avataresonline[i] = descargado;
                                    }
                                }
                            }
                            if (messageType == PaqueteNivel) // paquete para recibir el nivel
                            {
                                int nive = packetReader.ReadInt32();
                                int time = packetReader.ReadInt32();
                                bool obstaculos = packetReader.ReadBoolean();

                                // Both values must be in range, or the whole level packet is
                                // ignored and the current level stays.
                                if (NivelValido(nive) && time >= 1 && time <= nombrehora.Length)
                                {
                                    ScreenManager.nivel = nive;
                                    ScreenManager.tipocielo = time;
                                    ScreenManager.obstaculos = obstaculos;
                                }


                            }




                        }

                    }

                }

            }

        }
        #endregion

    }
}
