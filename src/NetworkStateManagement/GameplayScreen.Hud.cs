/*
 * Draws the 2D overlay for the gameplay screen inside sprite batches: the end-of-race panel when
 * interfazon is set, the heads-up display for one or two viewports when replay is off, and an
 * animated circuit-name intro while the inicio countdown is positive. ScreenManager.tipocarrera
 * chooses which results table and which HUD readouts appear, and ScreenManager.numerojugadores
 * chooses between one and two viewports. Car state is read from the Coche array and shared values
 * from Interfaz and ScreenManager. Some state is also written back: rally time estimates, the
 * championship order array, the lidtiempo popup counter and the intro animation fields fuera,
 * giroX and giroY.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace NetworkStateManagement {
    public partial class GameplayScreen : GameScreen {
        /// <summary>
        /// Called with a SpriteBatch that has no batch open, because the method opens its own batch
        /// and closes it at the end. Everything is drawn in fixed screen coordinates, so the layout
        /// assumes a screen of roughly 1280 by 720 pixels, with the second viewport starting 360
        /// pixels lower.
        /// </summary>
        private void dibujar2d(SpriteBatch spriteBatch, GameTime time) {
            // The default Begin uses deferred sorting, so sprites appear in call order. Later
            // calls overlay earlier ones, which is what the shadow-then-yellow passes and the
            // redrawn bar markers below rely on.
            spriteBatch.Begin();
            
            bool marcardor=false;
            
            // When interfazon is set, the race-end overlay is drawn on top of the scene. It shows
            // either the results for the current race type or, when Interfaz.fin is false, the
            // game-over panel.
            if (interfazon) {
            	// **** CLASIFICACION **** //

	            if (marcardor) {
		            for (int i = 0; i < Coche.Length; i++) {
		                spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(Coche[i].ranking), new Vector2(800, 50 + 20 * i), Color.YellowGreen);
		                spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(Coche[i].puntocercano), new Vector2(850, 50 + 20 * i), Color.YellowGreen);
		                spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(Coche[i].posicioncoche), new Vector2(930, 50 + 20 * i), Color.YellowGreen);
		            }
		            spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(camera1.cambiar), new Vector2(100, 100), Color.YellowGreen);
                    spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(camera1.cajaiz), new Vector2(100, 150), Color.YellowGreen);
                    spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(camera1.planoiz), new Vector2(100, 200), Color.YellowGreen);
                    spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(camera1.cajader), new Vector2(100, 250), Color.YellowGreen);
                    spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(camera1.planoder), new Vector2(100, 300), Color.YellowGreen);

                    for (int i = 0; i < pajaros.Length; i++) {
                        spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(puntopajaro[i]), new Vector2(100, 350 + 50 * i), Color.YellowGreen);
                    }
					
		            for (int i = 0; i < Coche.Length; i++) {
		                spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(Coche[i].IA), new Vector2(1100, 40 + 40 * i), Color.YellowGreen);
                        spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(Coche[i].local), new Vector2(1100, 60 + 40 * i), Color.YellowGreen);
                        if (networkSession != null) {
                            if (i < networkSession.AllGamers.Count) {
                                spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(networkSession.AllGamers[i].IsLocal), new Vector2(1000, 40 + 40 * i), Color.YellowGreen);
                                spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(networkSession.AllGamers[i].Gamertag), new Vector2(1000, 60 + 40 * i), Color.YellowGreen);
                            }
                        }
		            }
		        }

                // Interfaz.fin picks the completed-race panel. Otherwise the else branch further
                // down shows the game-over panel with a retry prompt.
                if (Interfaz.fin) {
                	
                    // The background texture cuadrofin is drawn first so that all result text sits
                    // on top of it.
                    spriteBatch.Draw(cuadrofin, new Vector2(0, 160), Color.White);
                    Color color = Color.Yellow;
                   
                    spriteBatch.DrawString(ScreenManager.Font,CustomAvatarAnimationSample.Resources.levelcomplete , new Vector2(330, 180), color);
                    // Race types 2 and 4 are the timed modes. They get a congratulation line and
                    // the total elapsed time from Interfaz.tiempototal.
                    if (ScreenManager.tipocarrera == 2||ScreenManager.tipocarrera == 4) {
                        spriteBatch.DrawString(ScreenManager.Font,CustomAvatarAnimationSample.Resources.congratulations, new Vector2(340, 240), color);
                    }
                    if (ScreenManager.tipocarrera == 2|| ScreenManager.tipocarrera == 4) {
                        // Zero-pads the time into m:ss.mmm. For 1 min 5 s 7 ms, s < 10 gives "05",
                        // and ms < 100 and then ms < 10 give "007", so the result is "1:05.007".
                        int m = Interfaz.tiempototal.Minutes;
                        int s = Interfaz.tiempototal.Seconds;
                        int ms = Interfaz.tiempototal.Milliseconds;

                        string sm = System.Convert.ToString(m);
                        string ss = System.Convert.ToString(s);
                        if (s < 10) ss = "0" + System.Convert.ToString(s);
                        string sms = System.Convert.ToString(ms);
                        if (ms < 100) sms = "0" + System.Convert.ToString(ms);
                        if (ms < 10) sms = "00" + System.Convert.ToString(ms);

                        spriteBatch.DrawString(ScreenManager.Font, CustomAvatarAnimationSample.Resources.totaltime+ "  "+ sm + ":" + ss + "." + sms, new Vector2(330, 300), color);
                    }

                    else if (ScreenManager.tipocarrera == 3) {
                        // Race type 3 lists every car by ranking with its rally time. Random.Next
                        // excludes its upper bound, so distduelo is a per-frame gap of 800 to 1599
                        // ms for each place behind car 0.
                        int distduelo = random.Next(800, 1600);
                        spriteBatch.DrawString(ScreenManager.Font, CustomAvatarAnimationSample.Resources.totaltime, new Vector2(780, 180), color);
                      
                        // Only places 1 to 12 are listed. A car whose ranking falls outside that
                        // range gets no row, and each match draws one row.
                        for (int posi = 1; posi < 13; posi++) {
                            for (int j = 0; j < Coche.Length; j++) {
                                if (Coche[j].ranking == posi) {
                                    // subir adds a jitter of -400 to 399 ms to the estimated gap,
                                    // so estimated times do not land in exact steps.
                                    int subir = random.Next(-400, 400);
                                    Color color2 = color;

                                    // Cars with indices below numerojugadores are drawn in red, so
                                    // the local players stand out in the table.
                                    if (j < ScreenManager.numerojugadores) color2 = Color.Red;

                                    int m = Coche[j].tiemporraly.Minutes;
                                    int s = Coche[j].tiemporraly.Seconds;
                                    int ms = Coche[j].tiemporraly.Milliseconds;


                                    // A car behind car 0 that has no time yet gets an estimate:
                                    // car 0's time plus distduelo times its place plus subir. For
                                    // example, car 0 at 2:10.500, place 3, distduelo 1000 and
                                    // subir 100 give ms = 500 + 3100 = 3600. The loop carries this
                                    // to ms 600 and s 13, giving 2:13.600.
                                    if (Coche[0].ranking < Coche[j].ranking) {
                                        if (j > 0) {
                                            if (!Coche[j].tiempocalc) {
                                                m = Coche[0].tiemporraly.Minutes;
                                                s = Coche[0].tiemporraly.Seconds;
                                                ms = Coche[0].tiemporraly.Milliseconds;

                                                ms += distduelo * posi + subir;
                                                // Milliseconds can exceed one second by up to about
                                                // 19 s (1599 * 12 + 399), so a loop is needed to
                                                // carry them into seconds.
                                                while (ms > 999) {
                                                    ms -= 1000;
                                                    s++;
                                                }
                                                // After the carry, seconds can reach at most 59 +
                                                // 19, so a single subtraction of 60 is enough to
                                                // normalise them.
                                                if (s > 59) {
                                                    s -= 60;
                                                    m++;
                                                }

                                                // The estimate is stored on the car, and tiempocalc
                                                // is set so that later frames reuse it instead of
                                                // drawing a new random value.
                                                Coche[j].tiemporraly = new TimeSpan(0, 0, m, s, ms);
                                                Coche[j].tiempocalc = true;
                                            }
                                        }
                                    }

                                    string sm = System.Convert.ToString(m);
                                    string ss = System.Convert.ToString(s);
                                    if (s < 10) ss = "0" + System.Convert.ToString(s);
                                    string sms = System.Convert.ToString(ms);
                                    if (ms < 100) sms = "0" + System.Convert.ToString(ms);
                                    if (ms < 10) sms = "00" + System.Convert.ToString(ms);

                                    // Each row sits 25 px lower and 5 px further right than the
                                    // one above, giving a slanted column. The name is at x 400 and
                                    // the time at x 800.
                                    spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(posi) + ".  " + Coche[j].nombre, new Vector2(400 + posi * 5, 190 + 25 * posi), color2);
                                    spriteBatch.DrawString(ScreenManager.Font, sm + ":" + ss + "." + sms, new Vector2(800 + posi * 5, 190 + 25 * posi), color2);
                                }
                            }
                        }

                    }

                    else if (ScreenManager.tipocarrera == 5) {
                        // Race type 5 ranks cars by rankingpuntos and shows their puntoslider
                        // score at x 750.
                        for (int posi = 1; posi < 13; posi++) {
                            for (int j = 0; j < Coche.Length; j++) {
                                if (Coche[j].rankingpuntos == posi) {
                                    Color color2 = color;

                                    if (j < ScreenManager.numerojugadores) color2 = Color.Red;

                                    

                                    spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(posi) + ".  " + Coche[j].nombre, new Vector2(400 + posi * 5, 190 + 25 * posi), color2);
                                    spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(Coche[j].puntoslider), new Vector2(750 + posi * 5, 190 + 25 * posi), color2);

                                    // The break stops at the first car holding this place, so two
                                    // cars with the same rankingpuntos produce only one row.
                                    break;
                                }
                            }
                        }

                    }              

                    else if (ScreenManager.tipocarrera < 2) {
                        // Race types 0 and 1 share this table. Type 1 is a series of races listed
                        // in ScreenManager.listanivel, and serie is its zero-based index.
                        if (ScreenManager.tipocarrera == 1) {
                            // The race counter shows every race except the last. For example,
                            // serie 0 of five races prints "RACE 1/5".
                            if (ScreenManager.serie+1 != ScreenManager.listanivel.Length) {
                                spriteBatch.DrawString(ScreenManager.Font, "RACE " + System.Convert.ToString(ScreenManager.serie+1)+"/"+System.Convert.ToString(ScreenManager.listanivel.Length), new Vector2(800, 180), color);
                            }
                        }
                        // Builds clasificacionorden, a place for each car from its series points
                        // in clasificacion. Each car starts at 12 and loses one for every other
                        // car with fewer points. That gives 1 for the top score when there are 12
                        // entries.
                        for (int i = 0; i < ScreenManager.clasificacion.Length; i++) {
                            ScreenManager.clasificacionorden[i] = 12;
                            for (int j = 0; j < ScreenManager.clasificacion.Length; j++) {
                                if (!(i == j)) {
                                    if (ScreenManager.clasificacion[j] < ScreenManager.clasificacion[i]) {
                                        ScreenManager.clasificacionorden[i] -= 1;
                                    }
                                    // On equal points, the car with the lower index loses one more
                                    // and so ranks ahead. For example, if cars 0 and 5 both top
                                    // the table with ten cars below them, car 0 gets 12 - 11 = 1
                                    // and car 5 gets 12 - 10 = 2.
                                    if (ScreenManager.clasificacion[j] == ScreenManager.clasificacion[i]) {
                                        if (i < j) {
                                            ScreenManager.clasificacionorden[i] -= 1;
                                        }
                                    }
                                }
                            }
                        }

                        // Walks places 1 to 12 and, for each place, finds the car holding it. Type
                        // 1 uses the series order just computed, and the other types use the race
                        // ranking.
                        for (int posi = 1; posi < 13; posi++) {
                            for (int j = 0; j < Coche.Length; j++) {
                                if (ScreenManager.tipocarrera == 1) {
                                    if (ScreenManager.clasificacionorden[j] == posi) {
                                        Color color2 = color;

                                        // Offline, the first numerojugadores cars are local and
                                        // drawn in red. In a network session, the gamer at the
                                        // same index in AllGamers decides the colour.
                                        if (networkSession == null) {
                                            if (j < ScreenManager.numerojugadores) color2 = Color.Red;
                                        }

                                        else {
                                            if (networkSession.AllGamers[j].IsLocal) color2 = Color.Red;
                                        }

										
                                        // Online, a car's name appears only once its llegada flag
                                        // is set. Offline, names always appear.
                                        if (Coche[j].llegada||networkSession==null) {
                                            spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(posi) + ".  " + Coche[j].nombre, new Vector2(400 + posi * 5, 190 + 25 * posi), color2);
                                        }

                                        if (ScreenManager.tipocarrera == 1) {
                                            // The points shown are those earned this race: 20, 16,
                                            // 12 and 10 for the first four places, then 14 minus
                                            // the ranking, so fifth earns +9 and twelfth earns +2.
                                            if (Coche[j].ranking == 1) {

                                                spriteBatch.DrawString(ScreenManager.Font, "+20", new Vector2(750 + posi * 5, 190 + 25 * posi), color2);
                                            }
                                            else if (Coche[j].ranking == 2) {

                                                spriteBatch.DrawString(ScreenManager.Font, "+16", new Vector2(750 + posi * 5, 190 + 25 * posi), color2);
                                            }
                                            else if (Coche[j].ranking == 3) {

                                                spriteBatch.DrawString(ScreenManager.Font, "+12", new Vector2(750 + posi * 5, 190 + 25 * posi), color2);
                                            }
                                            else if (Coche[j].ranking == 4) {

                                                spriteBatch.DrawString(ScreenManager.Font, "+10", new Vector2(750 + posi * 5, 190 + 25 * posi), color2);
                                            }
                                            else {
                                                spriteBatch.DrawString(ScreenManager.Font, "+" + System.Convert.ToString(14 - Coche[j].ranking), new Vector2(750 + posi * 5, 190 + 25 * posi), color2);
                                            }
                                            // The series total from clasificacion is printed at x
                                            // 850 next to the points gained.
                                            spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(ScreenManager.clasificacion[j]), new Vector2(850 + posi * 5, 190 + 25 * posi), color2);
                                        }
                                        // The break ends the search for this place once a car has
                                        // been drawn, so each place yields at most one row.
                                        break;
                                    }

                                }
                                else {

                                    // ENDURO //
                                    if (Coche[j].ranking == posi) {
                                        Color color2 = color;

                                        if (networkSession == null) {
                                            if (j < ScreenManager.numerojugadores) color2 = Color.Red;
                                        }

                                        else {
                                            // Online, this branch takes the colour from the car's
                                            // own local flag instead of the gamer list.
                                            if (Coche[j].local) {
                                                color2 = Color.Red;
                                            }
                                        }

                                        // As in the series table, online rows wait for llegada
                                        // before the name is drawn.
                                        if (Coche[j].llegada || networkSession == null) {
                                            spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(posi) + ".  " + Coche[j].nombre, new Vector2(400 + posi * 5, 190 + 25 * posi), color2);
                                        }

                                        if (ScreenManager.tipocarrera == 1) {
                                            if (Coche[j].ranking == 1) {

                                                spriteBatch.DrawString(ScreenManager.Font, "+20", new Vector2(750 + posi * 5, 190 + 25 * posi), color2);
                                            }
                                            else if (Coche[j].ranking == 2) {

                                                spriteBatch.DrawString(ScreenManager.Font, "+16", new Vector2(750 + posi * 5, 190 + 25 * posi), color2);
                                            }
                                            else if (Coche[j].ranking == 3) {

                                                spriteBatch.DrawString(ScreenManager.Font, "+12", new Vector2(750 + posi * 5, 190 + 25 * posi), color2);
                                            }
                                            else if (Coche[j].ranking == 4) {

                                                spriteBatch.DrawString(ScreenManager.Font, "+10", new Vector2(750 + posi * 5, 190 + 25 * posi), color2);
                                            }
                                            else {
                                                spriteBatch.DrawString(ScreenManager.Font, "+" + System.Convert.ToString(14 - Coche[j].ranking), new Vector2(750 + posi * 5, 190 + 25 * posi), color2);
                                            }
                                            spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(ScreenManager.clasificacion[j]), new Vector2(850 + posi * 5, 190 + 25 * posi), color2);
                                        }
                                        break;
                                    }
                                }
                            }

                        }

                    }

                    // The XP line appears only for a single local player offline. In a series it
                    // waits until the last race, where serie + 1 equals the number of levels.
                    if (ScreenManager.numerojugadores == 1) {

                        if (networkSession == null) {
                            if (ScreenManager.tipocarrera != 1) {
                            	spriteBatch.DrawString(ScreenManager.Font, "total XP  "+System.Convert.ToString(ScreenManager.Datos.XP)+" +"+System.Convert.ToString(Interfaz.XP), new Vector2(400, 510), Color.Yellow,0f,Vector2.Zero,1.5f,SpriteEffects.None,1);

                           	}
                            else {
                                if (ScreenManager.serie+1 == ScreenManager.listanivel.Length) {
                                spriteBatch.DrawString(ScreenManager.Font, "total XP  "+System.Convert.ToString(ScreenManager.Datos.XP)+" +"+System.Convert.ToString(Interfaz.XP), new Vector2(400, 510), Color.Yellow,0f,Vector2.Zero,1.5f,SpriteEffects.None,1);


                                }
                          }
                        }
                    }


                    // The hide/show prompt is drawn at the bottom right for every finished race
                    // type.
                    spriteBatch.DrawString(ScreenManager.Font, CustomAvatarAnimationSample.Resources.hideshow , new Vector2(700, 570), color);

                    // << ES ULTIMA CARRERA O NO
                    if (ScreenManager.tipocarrera!= 1 || ScreenManager.serie + 1 == ScreenManager.listanivel.Length) {

                        spriteBatch.DrawString(ScreenManager.Font,CustomAvatarAnimationSample.Resources.Saveexit, new Vector2(400, 570), color);
                    }
                    else {
                        spriteBatch.DrawString(ScreenManager.Font, "Next race", new Vector2(400, 570), color);
                    }

                }
                else {

                    
                    // The game-over panel uses the same background and bottom prompts as the
                    // results panel, with a large title scaled by 2.
                    spriteBatch.Draw(cuadrofin, new Vector2(0, 160), Color.White);
                     spriteBatch.DrawString(ScreenManager.Font,CustomAvatarAnimationSample.Resources.GameOver  , new Vector2(420, 200), Color.Yellow,0f,new Vector2(0,0),2f,SpriteEffects.None,1);
                    spriteBatch.DrawString(ScreenManager.Font, CustomAvatarAnimationSample.Resources.Tryagain , new Vector2(540, 300), Color.Yellow);
                    // XP is shown here regardless of player count or session, unlike the results
                    // branch.
                    spriteBatch.DrawString(ScreenManager.Font, "total XP  "+System.Convert.ToString(ScreenManager.Datos.XP)+" +"+System.Convert.ToString(Interfaz.XP), new Vector2(400, 510), Color.Yellow,0f,Vector2.Zero,1.5f,SpriteEffects.None,1);

                    spriteBatch.DrawString(ScreenManager.Font,CustomAvatarAnimationSample.Resources.hideshow , new Vector2(700, 570), Color.Yellow);
                    spriteBatch.DrawString(ScreenManager.Font, CustomAvatarAnimationSample.Resources.Saveexit  , new Vector2(400, 570), Color.Yellow);
                }

            }
            


            // The HUD is skipped during replay. It is drawn once per viewport, with the panels
            // first and the text on top.
            if (!replay) {
            	
                #region indicadores
                // divisor divides the vertical positions and heights of the lower bars, and
                // cuadros is how many viewports get a HUD. With two local players, both are 2 and
                // each viewport is offset by 360 px per cc. For example, the BOOST panel moves
                // from y 460 to 230 and from 230 + 360 = 590.
                int divisor = 1;

                int cuadros = 1;

               
                if (ScreenManager.numerojugadores == 2) {

                    divisor = 2;
                    cuadros = 2;
                }
                for (int cc = 0; cc < cuadros; cc++) {
                    // This loop runs with i equal to 0 and 3, so every panel is drawn twice,
                    // offset 3 px right and down, which gives it a layered edge.
                    for (int i = 0; i < 6; i += 3) {

                        // These four strips hold the BOOST label, the boost bar, the DISTANCE
                        // label and the distance bar. With two players, their y positions and
                        // heights are halved by divisor.
                        spriteBatch.Draw(interA, new Rectangle(i, 360 * cc + 460 / divisor + i, 250, 40/divisor), Color.White);
                        spriteBatch.Draw(interA, new Rectangle(i, 360 * cc + 500 / divisor + i, 300, 40/divisor), Color.White);
                        spriteBatch.Draw(interA, new Rectangle(i, 360 * cc + 540 / divisor + i, 350, 50/divisor), Color.White);
                        spriteBatch.Draw(interA, new Rectangle(i, 360 * cc + 590 / divisor + i, 400, 50/divisor), Color.White);
                        
                        // In the points mode, a tall 150 px panel for the leaderboard appears only
                        // when the player is in the top two or last. The other cases get no top
                        // panel in this pass.
                        if (ScreenManager.tipocarrera == 5) {
							if(Coche[cc].rankingpuntos < 3||Coche[cc].rankingpuntos == 12) {
						        spriteBatch.Draw(interA, new Rectangle(i, 360 * cc + 80 + i, 410, 150), Color.White);
						    }                        
                        } else {
                        	spriteBatch.Draw(interA, new Rectangle(i, 360 * cc + 80 + i, 400, 50), Color.White);
                        }
                        
                        if (ScreenManager.tipocarrera == 3) {
                            // The rally time panel is placed at a fixed y of 130 without the
                            // viewport offset.
                            spriteBatch.Draw(interA, new Rectangle(i, 130 + i, 300, 50), Color.White);
                        }
                        else if (ScreenManager.tipocarrera != 5) {
                            spriteBatch.Draw(interA, new Rectangle(i, 360 * cc + 130 + i, 230, 50), Color.White);

                        }
                    }

                    // The denominator of the "place/total" readout. It is 12 offline, the gamer
                    // count online, and for two local players the bike count, with a minimum of 2.
                    int totalPlayers = 12;
                    if (networkSession != null) {
                        totalPlayers = networkSession.AllGamers.Count;
                    }


                    if (ScreenManager.numerojugadores == 2) {
                        if (ScreenManager.bicis < 2) {
                            totalPlayers = 2;
                        }
                        else {
                            totalPlayers = ScreenManager.bicis;
                        }
                    }


                    Color amarillo = Color.Yellow;
                    Color azul = Color.DarkBlue;


                    // Each of these loops runs once, with x and y set to -1. That offsets every
                    // text by one pixel up-left in dark blue, forming a shadow under the yellow
                    // pass that follows.
                    for (int x = -1; x < 0; x++) {
                        for (int y = -1; y < 0; y++) {

                            if (ScreenManager.tipocarrera != 5) {
                                if (cc == 0) {
                                    // Viewport 0 shows the gamertag from Datos and viewport 1
                                    // shows the one from Datos2.
                                    spriteBatch.DrawString(ScreenManager.Font, ScreenManager.Datos.gamertag, new Vector2(80 + x, 360 * cc + 80 + y), azul, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);
                                }
                                else {
                                    spriteBatch.DrawString(ScreenManager.Font, ScreenManager.Datos2.gamertag, new Vector2(80 + x, 360 * cc + 80 + y), azul, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);

                                }
                            }
                            if (ScreenManager.tipocarrera == 0 || ScreenManager.tipocarrera == 1) {

                                if (networkSession == null) {
                                    spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(Coche[cc].ranking) + "/" + System.Convert.ToString(totalPlayers), new Vector2(80 + x, 360 * cc + 120 + y), azul, 0, new Vector2(0, 0), 1.6f, SpriteEffects.None, 1);
                                }
                                else {
                                    // Online, the first car flagged local supplies the place
                                    // shown.
                                    for (int i = 0; i < Coche.Length; i++) {
                                        if (Coche[i].local) {
                                            spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(Coche[i].ranking) + "/" + System.Convert.ToString(totalPlayers), new Vector2(80 + x, 360 * cc + 120 + y), azul, 0, new Vector2(0, 0), 1.6f, SpriteEffects.None, 1);
                                            break;
                                        }
                                    }
                                }
                            }
                            else if (ScreenManager.tipocarrera == 5) {
                                // While lidtiempo is positive, a "+ points" popup is drawn in
                                // yellow between two black copies offset by one pixel. The popup's
                                // y is 400 + lidtiempo * 4, so it moves up as the counter falls.
                                // For example, a counter of 25 starts it at y 500.
                                if (lidtiempo > 0) {
                                    spriteBatch.DrawString(ScreenManager.Font, "+ " + System.Convert.ToString(lidpuntos), new Vector2(609, 399 + lidtiempo * 4), Color.Black, 0, Vector2.Zero, 1.6f, SpriteEffects.None, 0);
                                    spriteBatch.DrawString(ScreenManager.Font, "+ " + System.Convert.ToString(lidpuntos), new Vector2(611, 401 + lidtiempo * 4), Color.Black, 0, Vector2.Zero, 1.6f, SpriteEffects.None, 0);

                                    spriteBatch.DrawString(ScreenManager.Font, "+ " + System.Convert.ToString(lidpuntos), new Vector2(610, 400 + lidtiempo * 4), Color.Yellow, 0, Vector2.Zero, 1.6f, SpriteEffects.None, 0);
                                    // The counter drops once per viewport pass, so with two
                                    // players the popup runs out twice as fast.
                                    lidtiempo--;
                                }
                                int cont = 0;
                                // A player in the top two sees places 1 to 4. The car with ranking
                                // 1 is printed in orange and all others in blue.
                                if (Coche[cc].rankingpuntos < 3) {

                                    for (int i = 1; i < 5; i++) {
                                        for (int j = 0; j < Coche.Length; j++) {
                                            if (Coche[j].rankingpuntos == i) {
                                                if (Coche[j].ranking != 1) {
                                                    spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(i) + ".  " + Coche[j].nombre + "  " + System.Convert.ToString(Coche[j].puntoslider), new Vector2(80 + x, 360 * cc + 80 + cont * 30 + y), azul, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);

                                                }
                                                else {
                                                    spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(i) + ".  " + Coche[j].nombre + "  " + System.Convert.ToString(Coche[j].puntoslider), new Vector2(80 + x, 360 * cc + 80 + cont * 30 + y), Color.Orange, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);

                                                }
                                                cont++;
                                            }
                                        }
                                    }


                                }
                                else if (Coche[cc].rankingpuntos == 12) {

                                    for (int j = 0; j < Coche.Length; j++) {
                                        if (Coche[j].rankingpuntos == 1) {
                                            if (Coche[j].ranking != 1) {
                                                spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(1) + ".  " + Coche[j].nombre + "  " + System.Convert.ToString(Coche[j].puntoslider), new Vector2(80 + x, 360 * cc + 80 + y), azul, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);
                                            }
                                            else {
                                                spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(1) + ".  " + Coche[j].nombre + "  " + System.Convert.ToString(Coche[j].puntoslider), new Vector2(80 + x, 360 * cc + 80 + y), Color.Orange, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);
                                            }
                                        }
                                    }

                                    for (int i = 10; i < 13; i++) {
                                        for (int j = 0; j < Coche.Length; j++) {
                                            if (Coche[j].rankingpuntos == i) {
                                                if (Coche[j].ranking != 1) {
                                                    spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(i) + ".  " + Coche[j].nombre + "  " + System.Convert.ToString(Coche[j].puntoslider), new Vector2(80 + x, 360 * cc + 110 + cont * 30 + y), azul, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);

                                                }
                                                else {
                                                    spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(i) + ".  " + Coche[j].nombre + "  " + System.Convert.ToString(Coche[j].puntoslider), new Vector2(80 + x, 360 * cc + 110 + cont * 30 + y), Color.Orange, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);

                                                }
                                                cont++;
                                            }
                                        }
                                    }

                                }
                                else {

                                    for (int j = 0; j < Coche.Length; j++) {
                                        if (Coche[j].rankingpuntos == 1) {
                                            if (Coche[j].ranking != 1) {
                                                spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(1) + ".  " + Coche[j].nombre + "  " + System.Convert.ToString(Coche[j].puntoslider), new Vector2(80 + x, 360 * cc + 80 + y), azul, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);
                                            }
                                            else {
                                                spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(1) + ".  " + Coche[j].nombre + "  " + System.Convert.ToString(Coche[j].puntoslider), new Vector2(80 + x, 360 * cc + 80 + y), Color.Orange, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);
                                            }
                                        }
                                    }

                                    for (int i = Coche[cc].rankingpuntos - 1; i < Coche[cc].rankingpuntos + 2; i++) {
                                        for (int j = 0; j < Coche.Length; j++) {
                                            if (Coche[j].rankingpuntos == i) {
                                                if (Coche[j].ranking != 1) {
                                                    spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(i) + ".  " + Coche[j].nombre + "  " + System.Convert.ToString(Coche[j].puntoslider), new Vector2(80 + x, 360 * cc + 80 + y + 30 + 30 * cont), azul, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);

                                                }
                                                else {
                                                    spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(i) + ".  " + Coche[j].nombre + "  " + System.Convert.ToString(Coche[j].puntoslider), new Vector2(80 + x, 360 * cc + 80 + y + 30 + 30 * cont), Color.Orange, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);

                                                }
                                                cont++;
                                            }
                                        }
                                    }

                                }

                            }
                            else if (ScreenManager.tipocarrera == 2 || ScreenManager.tipocarrera == 4) {

                                // The countdown shows whole seconds only, because the cast to int
                                // drops the fraction.
                                spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString((int)Interfaz.cuentaatras.TotalSeconds), new Vector2(80 + x, 120 + y), azul, 0, new Vector2(0, 0), 1.6f, SpriteEffects.None, 1);

                                // The time-bonus message slides in and out. Below 30, the offset
                                // is (tiempomensaje - 30) * 10, so 10 gives -200 px. Above 120,
                                // the offset is (120 - tiempomensaje) * 10, so 140 also gives -200
                                // px. Between 30 and 120, the offset stays at 0.
                                if (Interfaz.tiempomensaje > 0) {
                                    int ajuste = 0;
                                    if (Interfaz.tiempomensaje < 30) {
                                        ajuste = -30 + Interfaz.tiempomensaje;
                                    }
                                    if (Interfaz.tiempomensaje > 120) {
                                        ajuste = 120 - Interfaz.tiempomensaje;
                                    }

                                    ajuste *= 10;

                                    spriteBatch.Draw(interC, new Rectangle(x + ajuste, 180 + y, 300, 50), Color.White);
                                    // The gain is printed as seconds, a dot and milliseconds,
                                    // using the components of Interfaz.diferencia.
                                    spriteBatch.DrawString(ScreenManager.Font, "+ " + System.Convert.ToString(Interfaz.diferencia.Seconds) + "." + System.Convert.ToString(Interfaz.diferencia.Milliseconds), new Vector2(80 + x + ajuste, 170 + y), azul, 0, new Vector2(0, 0), 1.6f, SpriteEffects.None, 1);



                                }

                            }
                            else if (ScreenManager.tipocarrera == 3) {

                                // Seconds below 10 get a leading zero, so 1 min 5 s prints as
                                // "1:05." followed by the milliseconds.
                                if (Coche[cc].tiemporraly.Seconds > 9) {
                                    spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(Coche[cc].tiemporraly.Minutes) + ":" + System.Convert.ToString(Coche[cc].tiemporraly.Seconds) + "." + System.Convert.ToString(Coche[cc].tiemporraly.Milliseconds), new Vector2(80 + x, 120 + y), azul, 0, new Vector2(0, 0), 1.6f, SpriteEffects.None, 1);
                                }
                                else {
                                    spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(Coche[cc].tiemporraly.Minutes) + ":0" + System.Convert.ToString(Coche[cc].tiemporraly.Seconds) + "." + System.Convert.ToString(Coche[cc].tiemporraly.Milliseconds), new Vector2(80 + x, 120 + y), azul, 0, new Vector2(0, 0), 1.6f, SpriteEffects.None, 1);
                                }



                                if (Interfaz.tiempomensaje > 0) {
                                    int ajuste = 0;
                                    if (Interfaz.tiempomensaje < 30) {
                                        ajuste = -30 + Interfaz.tiempomensaje;
                                    }
                                    if (Interfaz.tiempomensaje > 120) {
                                        ajuste = 120 - Interfaz.tiempomensaje;
                                    }

                                    ajuste *= 10;
                                    // A positive difference uses panel interB with a "+" sign.
                                    // Otherwise, interC is used and both components are negated so
                                    // the text reads "- s.ms".
                                    if (Interfaz.diferencia.TotalMilliseconds > 0) {
                                        spriteBatch.Draw(interB, new Rectangle(x + ajuste, 180 + y, 300, 50), Color.White);
                                        spriteBatch.DrawString(ScreenManager.Font, "+ " + System.Convert.ToString(Interfaz.diferencia.Seconds) + "." + System.Convert.ToString(Interfaz.diferencia.Milliseconds), new Vector2(80 + x + ajuste, 170 + y), azul, 0, new Vector2(0, 0), 1.6f, SpriteEffects.None, 1);

                                    }
                                    else {
                                        spriteBatch.Draw(interC, new Rectangle(x + ajuste, 180 + y, 300, 50), Color.White);
                                        spriteBatch.DrawString(ScreenManager.Font, "- " + System.Convert.ToString(Interfaz.diferencia.Seconds * -1) + "." + System.Convert.ToString(Interfaz.diferencia.Milliseconds * -1), new Vector2(80 + x + ajuste, 170 + y), azul, 0, new Vector2(0, 0), 1.6f, SpriteEffects.None, 1);

                                    }
                                }
                            }

                            // With two players, the same sliding difference message is drawn
                            // again, at the same offsets as in the rally branch.
                            if (ScreenManager.numerojugadores == 2) {
                                if (Interfaz.tiempomensaje > 0) {
                                    int ajuste = 0;
                                    if (Interfaz.tiempomensaje < 30) {
                                        ajuste = -30 + Interfaz.tiempomensaje;
                                    }
                                    if (Interfaz.tiempomensaje > 120) {
                                        ajuste = 120 - Interfaz.tiempomensaje;
                                    }

                                    ajuste *= 10;
                                    if (Interfaz.diferencia.TotalMilliseconds > 0) {
                                        spriteBatch.Draw(interB, new Rectangle(x + ajuste, 180 + y, 300, 50), Color.White);
                                        spriteBatch.DrawString(ScreenManager.Font, "+ " + System.Convert.ToString(Interfaz.diferencia.Seconds) + "." + System.Convert.ToString(Interfaz.diferencia.Milliseconds), new Vector2(80 + x + ajuste, 170 + y), azul, 0, new Vector2(0, 0), 1.6f, SpriteEffects.None, 1);

                                    }
                                    else {
                                        spriteBatch.Draw(interC, new Rectangle(x + ajuste, 180 + y, 300, 50), Color.White);
                                        spriteBatch.DrawString(ScreenManager.Font, "- " + System.Convert.ToString(Interfaz.diferencia.Seconds * -1) + "." + System.Convert.ToString(Interfaz.diferencia.Milliseconds * -1), new Vector2(80 + x + ajuste, 170 + y), azul, 0, new Vector2(0, 0), 1.6f, SpriteEffects.None, 1);

                                    }
                                }
                            }


                            // The dashes at x 80 and x 280 mark the ends of the boost bar. With a
                            // step of 5 px per dash, x 280 lines up with the 40th dash.
                            spriteBatch.DrawString(ScreenManager.Font, "BOOST", new Vector2(80 + x, 360 * cc + 460 / divisor + y), azul, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);
                            spriteBatch.DrawString(ScreenManager.Font, "-", new Vector2(80 + x, 360 * cc + 500 / divisor + y), azul, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);
                            spriteBatch.DrawString(ScreenManager.Font, "-", new Vector2(280 + x, 360 * cc + 500 / divisor + y), azul, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);

                            //<< ES PANTALLA DOBLE
                            int tiene = cc;
                            if (networkSession != null) {
                                for (int i = 0; i < Coche.Length; i++) {
                                    if (Coche[i].local) tiene = i;
                                }
                            }
                            // Boost stamina becomes a dash count by dividing by 3 and then by 5.
                            // For example, stamina 300 gives 20 dashes, drawn 5 px apart.
                            int stamina = System.Convert.ToInt16(Coche[tiene].stamina / 3) / 5;

                            for (int i = 0; i < stamina; i++) {
                                spriteBatch.DrawString(ScreenManager.Font, "-", new Vector2(80 + x + 5 * i, 360 * cc + 500 / divisor + y), azul, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);
                            }
                            spriteBatch.DrawString(ScreenManager.Font, "DISTANCE", new Vector2(80 + x, 360 * cc + 540 / divisor + y), azul, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);
                            spriteBatch.DrawString(ScreenManager.Font, "-", new Vector2(80 + x, 360 * cc + 580 / divisor + y), azul, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);
                            spriteBatch.DrawString(ScreenManager.Font, "-", new Vector2(325 + x, 360 * cc + 580 / divisor + y), azul, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);
                            // The distance bar uses 100 * (polygon count - puntocercano - 290) /
                            // (polygon count - 490) / 2. With 1490 polygons and puntocercano 200,
                            // that is 100 * 1000 / 1000 / 2 = 50 dashes. The bar shrinks as
                            // puntocercano grows and draws nothing once the value is negative.
                            stamina = System.Convert.ToInt16(100f * (colision.containedPolys.Count - Coche[tiene].puntocercano - 290) / ((colision.containedPolys.Count - 490)) / 2f);
                            for (int i = 0; i < stamina; i++) {
                                spriteBatch.DrawString(ScreenManager.Font, "-", new Vector2(80 + x + 5 * i, 360 * cc + 580 / divisor + y), azul, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);
                            }
                        }
                    }

                    //// << COLOR AMARILLO
                    if (ScreenManager.tipocarrera != 5) {
                        // The yellow pass repeats the shadow pass at the true coordinates. Because
                        // it is drawn later, it lands on top of the blue text.
                        if (cc == 0) {
                            spriteBatch.DrawString(ScreenManager.Font, ScreenManager.Datos.gamertag, new Vector2(80, 360 * cc + 80), amarillo, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);
                        }
                        else {
                            spriteBatch.DrawString(ScreenManager.Font, ScreenManager.Datos2.gamertag, new Vector2(80, 360 * cc + 80), amarillo, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);
                        }
                    }
                    if (ScreenManager.tipocarrera == 0 || ScreenManager.tipocarrera == 1) {
                        if (networkSession == null) {
                            spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(Coche[cc].ranking) + "/" + System.Convert.ToString(totalPlayers), new Vector2(80, 360 * cc + 120), amarillo, 0, new Vector2(0, 0), 1.6f, SpriteEffects.None, 1);
                        }
                        else {
                            for (int i = 0; i < Coche.Length; i++) {
                                if (Coche[i].local) {
                                    spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(Coche[i].ranking) + "/" + System.Convert.ToString(totalPlayers), new Vector2(80, 360 * cc + 120), amarillo, 0, new Vector2(0, 0), 1.6f, SpriteEffects.None, 1);
                                    break;
                                }
                            }

                        }
                    }
                    else if (ScreenManager.tipocarrera == 5) {
                    	// This leaderboard mirrors the shadow version, but every line is yellow,
                    	// so the leader's orange appears only in the shadow layer.
                    	int cont=0;
						if(Coche[cc].rankingpuntos<3) {
							
							for(int i=1;i<5;i++) {
								for(int j=0;j<Coche.Length;j++) {
									if(Coche[j].rankingpuntos == i) {
			                        	spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(i) + ".  " +Coche[j].nombre+"  "+System.Convert.ToString(Coche[j].puntoslider) , new Vector2(80, 360 * cc + 80+cont*30), amarillo, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);
			                            cont++;
									}
								}
							}
							
							
						} else if(Coche[cc].rankingpuntos==12) {
						
							for(int j=0;j<Coche.Length;j++) {
									if(Coche[j].rankingpuntos == 1) {
			                        	spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(1) + ".  " +Coche[j].nombre+"  "+System.Convert.ToString(Coche[j].puntoslider)  , new Vector2(80, 360 * cc + 80), amarillo, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);

									}
								}
								
							for(int i=10;i<13;i++) {
								for(int j=0;j<Coche.Length;j++) {
									if(Coche[j].rankingpuntos == i) {
			                        	spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(i) + ".  " +Coche[j].nombre +"  "+System.Convert.ToString(Coche[j].puntoslider)  , new Vector2(80, 360 * cc + 110+cont*30), amarillo, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);
			                            cont++;
									}
								}
							}

						} else {

								for(int j=0;j<Coche.Length;j++) {
									if(Coche[j].rankingpuntos == 1) {
			                        	spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(1) + ".  " +Coche[j].nombre+"  "+System.Convert.ToString(Coche[j].puntoslider)  , new Vector2(80, 360 * cc + 80), amarillo, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);

									}
								}
								
							for(int i=Coche[cc].rankingpuntos-1;i<Coche[cc].rankingpuntos+2;i++) {
								for(int j=0;j<Coche.Length;j++) {
									if(Coche[j].rankingpuntos == i) {
			                        	spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(i) + ".  " +Coche[j].nombre +"  "+System.Convert.ToString(Coche[j].puntoslider)  , new Vector2(80, 360 * cc + 110+cont*30), amarillo, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);
			                            cont++;
									}
								}
							}
						}
                    }
                    else if (ScreenManager.tipocarrera == 2 || ScreenManager.tipocarrera == 4) {
                        // No panel is drawn in this pass because the shadow pass already placed
                        // one. Only the yellow text is added, with the same slide offset.
                        spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString((int)Interfaz.cuentaatras.TotalSeconds), new Vector2(80, 120), amarillo, 0, new Vector2(0, 0), 1.6f, SpriteEffects.None, 1);

                        if (Interfaz.tiempomensaje > 0) {
                            int ajuste = 0;
                            if (Interfaz.tiempomensaje < 30) {
                                ajuste = -30 + Interfaz.tiempomensaje;
                            }
                            if (Interfaz.tiempomensaje > 120) {
                                ajuste = 120 - Interfaz.tiempomensaje;
                            }

                            ajuste *= 10;
                            spriteBatch.DrawString(ScreenManager.Font, "+ " + System.Convert.ToString(Interfaz.diferencia.Seconds) + "." + System.Convert.ToString(Interfaz.diferencia.Milliseconds), new Vector2(80 + ajuste, 170), amarillo, 0, new Vector2(0, 0), 1.6f, SpriteEffects.None, 1);



                        }

                    }
                    else if (ScreenManager.tipocarrera == 3) {

                        if (Coche[0].tiemporraly.Seconds > 9) {
                            spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(Coche[0].tiemporraly.Minutes) + ":" + System.Convert.ToString(Coche[0].tiemporraly.Seconds) + "." + System.Convert.ToString(Coche[0].tiemporraly.Milliseconds), new Vector2(80, 120), amarillo, 0, new Vector2(0, 0), 1.6f, SpriteEffects.None, 1);
                        }
                        else {
                            spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(Coche[0].tiemporraly.Minutes) + ":0" + System.Convert.ToString(Coche[0].tiemporraly.Seconds) + "." + System.Convert.ToString(Coche[0].tiemporraly.Milliseconds), new Vector2(80, 120), amarillo, 0, new Vector2(0, 0), 1.6f, SpriteEffects.None, 1);
                        }



                        if (Interfaz.tiempomensaje > 0) {
                            int ajuste = 0;
                            if (Interfaz.tiempomensaje < 30) {
                                ajuste = -30 + Interfaz.tiempomensaje;
                            }
                            if (Interfaz.tiempomensaje > 120) {
                                ajuste = 120 - Interfaz.tiempomensaje;
                            }

                            ajuste *= 10;
                            // The sign convention matches the shadow pass: a positive difference
                            // prints "+" and anything else prints negated components after "-".
                            if (Interfaz.diferencia.TotalMilliseconds > 0) {
                                spriteBatch.DrawString(ScreenManager.Font, "+ " + System.Convert.ToString(Interfaz.diferencia.Seconds) + "." + System.Convert.ToString(Interfaz.diferencia.Milliseconds), new Vector2(80 + ajuste, 170), amarillo, 0, new Vector2(0, 0), 1.6f, SpriteEffects.None, 1);

                            }
                            else {
                                spriteBatch.DrawString(ScreenManager.Font, "- " + System.Convert.ToString(Interfaz.diferencia.Seconds * -1) + "." + System.Convert.ToString(Interfaz.diferencia.Milliseconds * -1), new Vector2(80 + ajuste, 170), amarillo, 0, new Vector2(0, 0), 1.6f, SpriteEffects.None, 1);

                            }
                        }
                    }


                    // The yellow boost label and end markers sit over the shadow copies drawn one
                    // pixel up-left.
                    spriteBatch.DrawString(ScreenManager.Font, "BOOST", new Vector2(80, 360 * cc + 460 / divisor), amarillo, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);
                    spriteBatch.DrawString(ScreenManager.Font, "-", new Vector2(80, 360 * cc + 500 / divisor), amarillo, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);
                    spriteBatch.DrawString(ScreenManager.Font, "-", new Vector2(280, 360 * cc + 500 / divisor), amarillo, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);


                    int tiene2 = cc;
                    if (networkSession != null) {
                        for (int i = 0; i < Coche.Length; i++) {
                            if (Coche[i].local) tiene2 = i;
                        }
                    }

                    // staminainferior is the current boost and staminalisto is the first pending
                    // value in listastamina, if any. Both are in dashes, and comparing them shows
                    // the change about to happen.
                    int staminainferior = System.Convert.ToInt16(Coche[tiene2].stamina / 3) / 5;
                    int staminalisto = System.Convert.ToInt16(Coche[tiene2].stamina / 3) / 5;
                    if (Coche[tiene2].listastamina.Count > 0) staminalisto = System.Convert.ToInt16(Coche[tiene2].listastamina[0] / 3) / 5;

                    // When boost is about to drop, the bar is yellow up to the pending value and
                    // green for the rest. For example, 20 current and 16 pending draw 16 yellow
                    // dashes and 4 green ones.
                    if (staminainferior > staminalisto) {
                        for (int i = 0; i < staminalisto; i++) {
                            spriteBatch.DrawString(ScreenManager.Font, "-", new Vector2(80 + 5 * i, 360 * cc + 500 / divisor), amarillo, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);
                        }
                        for (int i = staminalisto; i < staminainferior; i++) {
                            spriteBatch.DrawString(ScreenManager.Font, "-", new Vector2(80 + 5 * i, 360 * cc + 500 / divisor), Color.Green, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);
                        }
                    }
                    else {
                        // When boost is about to rise, the bar is yellow up to the current value
                        // and red out to the pending one. For example, 10 current and 20 pending
                        // draw 10 yellow dashes and 10 red ones.
                        for (int i = 0; i < staminainferior; i++) {
                            spriteBatch.DrawString(ScreenManager.Font, "-", new Vector2(80 + 5 * i, 360 * cc + 500 / divisor), amarillo, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);
                        }
                        for (int i = staminainferior; i < staminalisto; i++) {
                            spriteBatch.DrawString(ScreenManager.Font, "-", new Vector2(80 + 5 * i, 360 * cc + 500 / divisor), Color.Red, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);
                        }
                    }

                    // The end markers are drawn again after the bar so they stay on top of any
                    // coloured dashes.
                    spriteBatch.DrawString(ScreenManager.Font, "-", new Vector2(80, 360 * cc + 500 / divisor), amarillo, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);
                    spriteBatch.DrawString(ScreenManager.Font, "-", new Vector2(280, 360 * cc + 500 / divisor), amarillo, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);

                    spriteBatch.DrawString(ScreenManager.Font, "DISTANCE", new Vector2(80, 360 * cc + 540 / divisor), amarillo, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);
                    spriteBatch.DrawString(ScreenManager.Font, "-", new Vector2(80, 360 * cc + 580 / divisor), amarillo, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);
                    spriteBatch.DrawString(ScreenManager.Font, "-", new Vector2(325, 360 * cc + 580 / divisor), amarillo, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);
                    // The variable staminainferior is reused for the distance dash count, using
                    // the same formula as the shadow pass.
                    staminainferior = System.Convert.ToInt16(100f * (colision.containedPolys.Count - Coche[tiene2].puntocercano - 290) / ((colision.containedPolys.Count - 490)) / 2f);
                    for (int i = 0; i < staminainferior; i++) {
                        spriteBatch.DrawString(ScreenManager.Font, "-", new Vector2(80 + 5 * i, 360 * cc + 580 / divisor), amarillo, 0, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);
                    }
                }

                #endregion

            }

            if (marcardor) {
                spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(frameRate), new Vector2(1150, 650), Color.Black);
                spriteBatch.DrawString(ScreenManager.Font, System.Convert.ToString(frameRate), new Vector2(1150, 650), Color.White);
            }

            if (!replay) {

                #region inicio
                // The intro runs while inicio is positive. fuera climbs by 6 per call, up to 0
                // with two players or up to 200 with one.
                if (inicio.TotalSeconds > 0) {

                    if (ScreenManager.numerojugadores == 2) {
                        if (fuera < 0) {
                            fuera += 6;
                        }
                    }
                    else {
                        if (fuera < 200) {
                            fuera += 6;
                        }
                    }

                    // Each whole second of inicio sets target angles giroXF and giroYF. At 5.x
                    // seconds the targets are -π/2 and π/2, and below 1 second the targets stop
                    // changing.
                    if ((int)inicio.TotalSeconds > 5) {
                        giroXF = -(float)Math.PI / 2.0f;
                        giroYF = (float)Math.PI / 2.0f;
                    }
                    else if ((int)inicio.TotalSeconds > 4) {
                        giroXF = 0;
                        giroYF = 3 * (float)Math.PI / 2.0f;
                    }
                    else if ((int)inicio.TotalSeconds > 3) {
                        giroXF = 0f;
                        giroYF = 0f;
                    }
                    else if ((int)inicio.TotalSeconds > 2) {
                        giroXF = (float)Math.PI / 2.0f;
                        giroYF = (float)Math.PI / 2.0f;
                    }
                    else if ((int)inicio.TotalSeconds > 1) {
                        giroXF = 0;
                        giroYF = (float)Math.PI;
                    }
                    else if ((int)inicio.TotalSeconds > 0) {
                        giroXF = 0;
                        giroYF = (float)Math.PI / 2.0f;
                    }
                    else {
                        // In the last second, fuera grows by 1 until it is positive, then by 7%
                        // per call. For example, 200 becomes 214 and then 229.
                        if (fuera <= 0) {
                            fuera += 1;
                        }
                        else {
                            fuera *= 1.07f;
                        }
                    }


                    // The angles ease toward their targets by a tenth of the gap per call. For
                    // example, from 0 toward π/2, the first step reaches about 0.157.
                    giroX = (giroXF + giroX * 9) / 10;
                    giroY = (giroYF + giroY * 9) / 10;

                    ScreenManager.GraphicsDevice.DepthStencilState = DepthStencilState.Default;

                    // In a series, the circuit comes from listanivel at the current serie.
                    // nombrecircuito is indexed with nivel - 1, so level numbers start at 1.
                    int nivel = ScreenManager.nivel;
                    if (ScreenManager.tipocarrera == 1) nivel = ScreenManager.listanivel[ScreenManager.serie];

                    // The default batch is ended and a new one is started with back-to-front
                    // sorting and alpha blending for the intro text. The final End below closes
                    // this second batch.
                    spriteBatch.End();

                    spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);

                    Color color = Color.Yellow;
                    // The title offset is (t - 4000)² / 10000, with Y quartered, where t is inicio
                    // in ms. It is zero at t = 4000. At t = 5000, the offset is negated to (-100,
                    // -25). At t = 3000, it stays at (100, 25) and the rotation of -0.2 is flipped
                    // to +0.2.
                    Vector2 aparece = new Vector2((float)Math.Pow(inicio.TotalMilliseconds - 4000, 2), (float)Math.Pow(inicio.TotalMilliseconds - 4000, 2));
                    aparece /= 10000;
                    aparece.Y = aparece.Y / 4;
                    float rotar = (float)((inicio.TotalMilliseconds - 4000) / 5000);
                    if (inicio.TotalMilliseconds > 4000) {
                        aparece *= -1;
                    }
                    else {
                        rotar *= -1;
                    }

                    Vector2 pintacircuito = new Vector2(500, 350);
                    // The title is drawn at (500, 350) plus the offset, with half the computed
                    // rotation.
                    spriteBatch.DrawString(ScreenManager.Font, ScreenManager.nombrecircuito[nivel - 1], pintacircuito + aparece, color, rotar / 2, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);
                    if (inicio.TotalMilliseconds > 2000) {
                        // Above 2000 ms, 200 underline copies are drawn. Each one repeats the
                        // title's motion with its time shifted back by 10 ms per copy, so together
                        // they trail behind the name.
                        for (int i = 0; i < 200; i++) {
                            aparece = new Vector2((float)Math.Pow(i * -10 + inicio.TotalMilliseconds - 4000, 2), (float)Math.Pow(i * -10 + inicio.TotalMilliseconds - 4000, 2));
                            aparece /= 10000;
                            aparece.Y = aparece.Y / 4;
                            rotar = (float)((i * -10 + inicio.TotalMilliseconds - 4000) / 5000);
                            if ((i * -10 + inicio.TotalMilliseconds) > 4000) {
                                aparece *= -1;
                            }
                            else {
                                rotar *= -1;
                            }
                            spriteBatch.DrawString(ScreenManager.Font, "_____________", pintacircuito + aparece, color, rotar, new Vector2(0, 0), 1.3f, SpriteEffects.None, 1);
                        }

                    }
                    else {
                        aparece = new Vector2((float)Math.Pow(inicio.TotalMilliseconds - 1000, 2), (float)Math.Pow(inicio.TotalMilliseconds - 1000, 2));
                        aparece /= 10000;
                        aparece.Y = aparece.Y / 4;
                        // Up to 2000 ms, the rotation is ((t - 1000) / 10000)^5. At t = 2000, that
                        // is 0.1^5 = 0.00001 radians, so the pieces barely turn.
                        rotar = (float)((inicio.TotalMilliseconds - 1000) / 10000);
                        rotar = (float)Math.Pow(rotar, 5);

                        for (int i = 0; i < 10; i++) {
                            // bola grows along the diagonal with time, 3i + (t - 500) / 3 on both
                            // axes. For example, t = 1400 and i = 0 give (300, 300). Values below
                            // zero are clamped to the origin so the pieces gather at their base
                            // positions.
                            Vector2 bola = new Vector2(3 * i + (float)(inicio.TotalMilliseconds - 500) / 3, 3 * i + (float)(inicio.TotalMilliseconds - 500) / 3);
                            if (bola.X < 0) bola = Vector2.Zero;
                            // The offset is spun by (10i + t - 500) / 300 radians and then by
                            // rotar, so each of the ten layers swirls at a slightly different
                            // phase.
                            aparece = Vector2.Transform(bola, Matrix.CreateRotationZ((float)(10 * i + inicio.TotalMilliseconds - 500) / 300));
                            aparece = Vector2.Transform(aparece, Matrix.CreateRotationZ(rotar));

                            // x and y take the values -2, 0 and 2, so every glyph is drawn nine
                            // times in a 2 px grid, which thickens the strokes.
                            for (int x = -2; x < 4; x += 2) {
                                for (int y = -2; y < 4; y += 2) {
                                    spriteBatch.DrawString(ScreenManager.Font, "----", new Vector2(620 + x, 350 + y) + aparece, color, rotar, new Vector2(0, 0), 1f, SpriteEffects.None, 1);

                                    // Before each following glyph, one sign of the offset is
                                    // flipped, alternating between X and Y, so the pieces scatter
                                    // into different quadrants. Each pass makes 21 flips, 11 of
                                    // them on X, so the next pass starts with X mirrored and every
                                    // piece is also drawn on the opposite side.
                                    aparece.X *= -1;
                                    spriteBatch.DrawString(ScreenManager.Font, "----", new Vector2(610 + x, 400 + y) - aparece, color, rotar, new Vector2(0, 0), 1f, SpriteEffects.None, 1);

                                    aparece.Y *= -1;
                                    spriteBatch.DrawString(ScreenManager.Font, " --", new Vector2(620 + x, 370 + y) + aparece, color, rotar, new Vector2(0, 0), 1f, SpriteEffects.None, 1);

                                    aparece.X *= -1;
                                    spriteBatch.DrawString(ScreenManager.Font, "|", new Vector2(615 + x, 360 + y) - aparece, color, rotar, new Vector2(0, 0), 1f, SpriteEffects.None, 1);

                                    aparece.Y *= -1;
                                    spriteBatch.DrawString(ScreenManager.Font, "|", new Vector2(612 + x, 370 + y) + aparece, color, rotar, new Vector2(0, 0), 1f, SpriteEffects.None, 1);

                                    aparece.X *= -1;
                                    spriteBatch.DrawString(ScreenManager.Font, "|", new Vector2(609 + x, 380 + y) - aparece, color, rotar, new Vector2(0, 0), 1f, SpriteEffects.None, 1);

                                    aparece.Y *= -1;
                                    spriteBatch.DrawString(ScreenManager.Font, "|", new Vector2(606 + x, 390 + y) + aparece, color, rotar, new Vector2(0, 0), 1f, SpriteEffects.None, 1);

                                    aparece.X *= -1;
                                    spriteBatch.DrawString(ScreenManager.Font, "|", new Vector2(649 + x, 380 + y) - aparece, color, rotar, new Vector2(0, 0), 1f, SpriteEffects.None, 1);

                                    aparece.Y *= -1;
                                    spriteBatch.DrawString(ScreenManager.Font, "|", new Vector2(646 + x, 390 + y) + aparece, color, rotar, new Vector2(0, 0), 1f, SpriteEffects.None, 1);

                                    aparece.X *= -1;
                                    spriteBatch.DrawString(ScreenManager.Font, "----", new Vector2(670 + x, 350 + y) - aparece, color, rotar, new Vector2(0, 0), 1f, SpriteEffects.None, 1);

                                    aparece.Y *= -1;
                                    spriteBatch.DrawString(ScreenManager.Font, "----", new Vector2(660 + x, 400 + y) + aparece, color, rotar, new Vector2(0, 0), 1f, SpriteEffects.None, 1);

                                    aparece.X *= -1;
                                    spriteBatch.DrawString(ScreenManager.Font, "|", new Vector2(665 + x, 360 + y) - aparece, color, rotar, new Vector2(0, 0), 1f, SpriteEffects.None, 1);

                                    aparece.Y *= -1;
                                    spriteBatch.DrawString(ScreenManager.Font, "|", new Vector2(662 + x, 370 + y) + aparece, color, rotar, new Vector2(0, 0), 1f, SpriteEffects.None, 1);

                                    aparece.X *= -1;
                                    spriteBatch.DrawString(ScreenManager.Font, "|", new Vector2(659 + x, 380 + y) - aparece, color, rotar, new Vector2(0, 0), 1f, SpriteEffects.None, 1);

                                    aparece.Y *= -1;
                                    spriteBatch.DrawString(ScreenManager.Font, "|", new Vector2(656 + x, 390 + y) + aparece, color, rotar, new Vector2(0, 0), 1f, SpriteEffects.None, 1);



                                    aparece.X *= -1;
                                    spriteBatch.DrawString(ScreenManager.Font, "|", new Vector2(702 + x, 360 + y) - aparece, color, rotar, new Vector2(0, 0), 1f, SpriteEffects.None, 1);

                                    aparece.Y *= -1;
                                    spriteBatch.DrawString(ScreenManager.Font, "|", new Vector2(699 + x, 370 + y) + aparece, color, rotar, new Vector2(0, 0), 1f, SpriteEffects.None, 1);

                                    aparece.X *= -1;
                                    spriteBatch.DrawString(ScreenManager.Font, "|", new Vector2(696 + x, 380 + y) - aparece, color, rotar, new Vector2(0, 0), 1f, SpriteEffects.None, 1);

                                    aparece.Y *= -1;
                                    spriteBatch.DrawString(ScreenManager.Font, "|", new Vector2(693 + x, 390 + y) + aparece, color, rotar, new Vector2(0, 0), 1f, SpriteEffects.None, 1);

                                    aparece.X *= -1;
                                    spriteBatch.DrawString(ScreenManager.Font, "|", new Vector2(732 + x, 360 + y) - aparece, color, rotar, new Vector2(0, 0), 1f, SpriteEffects.None, 1);

                                    aparece.Y *= -1;
                                    spriteBatch.DrawString(ScreenManager.Font, "|", new Vector2(729 + x, 370 + y) + aparece, color, rotar, new Vector2(0, 0), 1f, SpriteEffects.None, 1);

                                    aparece.X *= -1;
                                    spriteBatch.DrawString(ScreenManager.Font, "*", new Vector2(720 + x, 400 + y) - aparece, color, rotar, new Vector2(0, 0), 1f, SpriteEffects.None, 1);

                                }
                            }
                        }
                    }

                }
                #endregion
            }
            // This End closes whichever batch is open at this point: the default one, or the
            // back-to-front batch started for the intro.
            spriteBatch.End();
        }
    }
}
