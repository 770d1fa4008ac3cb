/*
 * Runs a snake game on a 13 by 9 grid where each collected avatar becomes a body segment that
 * follows the one ahead. _estela holds one cell and heading per segment, with index 0 as the head.
 * Update moves the head on a timer, shifts the trail behind it and grows the snake one step after
 * the head reaches the pickup cell. It flags death when the head leaves the grid or hits the body,
 * and Draw interpolates between steps. LoadContent must run before ResetLevel, Update or Draw,
 * because it builds the difficulty table, map and avatar list they index. Public Return,
 * TrialScreen and CompletedGame flags are left for an outer state manager.
 */
namespace CustomAvatarAnimationSample
{
    using System.Collections.Generic;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Content;
    using Microsoft.Xna.Framework.Graphics;
    using Microsoft.Xna.Framework.GamerServices;

    public class SnakeGame
    {
        /// <summary>
        /// LoadContent fills this with 101 avatars. Index i draws segment i, and index _nivel is
        /// the avatar waiting to be picked up.
        /// </summary>
        private List<Avatar> _avatares = new List<Avatar>();

        /// <summary>
        /// Music choice from 1 to 6, cycled by B in Update. The value 6 only stops all sounds.
        /// </summary>
        private int _currentMusic = 1; 

        // Return variable, used by state manager
        public bool Return = false;

        /// <summary>
        /// Snake length in segments, starting at 1 (the head only). The screen shows it as the
        /// avatar count.
        /// </summary>
        private int _nivel = 1;
        /// <summary>
        /// Index into _dificultades, so only 0 to 3 are valid; nothing here checks the range.
        /// </summary>
        private int _dificultad;
        private Avatar _avatarPrincipal = null;

        public int CurrentDifficulty
        {
            get { return _dificultad; }
            set { _dificultad = value; }
        }

        public Avatar AvatarPrincipal
        {
            get { return _avatarPrincipal; }
            set { _avatarPrincipal = value; }
        }

        public int GetLevel()
        {
            return _nivel;
        }

        /// <summary>
        /// After Update swaps in AvatarPrincipal, this returns that avatar as the head.
        /// </summary>
        public Avatar GetMainAvatar()
        {
            return _avatares[0];
        }

        private enum enumDirections
        {
            Up,
            Down,
            Left,
            Right
        };

        /// <summary>
        /// One trail entry: a grid cell (X column, Y row) and the heading used to enter it.
        /// </summary>
        private struct mov
        {
            public Vector2 Position;
            public enumDirections Direction;
        };

        /// <summary>
        /// Entry 0 is the head and entries 1 to _nivel-1 are the body. MoverEstela also writes
        /// entry _nivel, one past the drawn body.
        /// </summary>
        private mov[] _estela = new mov[100];


        /// <summary>
        /// PlaySpeed is the avatars' animation speed, and WaitingTime is the number of milliseconds
        /// between grid steps.
        /// </summary>
        private struct structDificultad
        {
            public double PlaySpeed;
            public double WaitingTime;
        };

        /// <summary>
        /// Step interval in ms, copied from the chosen difficulty by ResetLevel. Draw also divides
        /// by it to interpolate.
        /// </summary>
        private double _TimeToNextMovement = 300.0;

        // Utilizado para que cuando avanza al camino donde está el pickup avatar, recién reemplace al último de la coland
        private bool _createAvatarNextStep = false;

        /// <summary>
        /// While true, the snake stops stepping and plays faint animations until _dieTime runs out.
        /// </summary>
        private bool _die = false;

        /// <summary>
        /// Start toggles this. While paused, the music, trial, completion and Back checks still
        /// run, but the snake and its timers freeze.
        /// </summary>
        private bool _pause = false;

        // GridGround
        private GridGround _gridGround;

        // Play header texture
        private Texture2D _playHeaderTexture;

        /// <summary>
        /// The heading used at the last step. _proxDireccion holds the latest request and is
        /// adopted at the next step unless it is the exact reverse.
        /// </summary>
        private enumDirections _direccion;
        private enumDirections _proxDireccion;

        private SpriteFont _arialFont;


        // Dificultades en base al nivel
        private structDificultad[] _dificultades;

        // Avatar que se tiene que agarrar
        private Avatar _pickUpAvatar;
        /// <summary>
        /// Pickup cell chosen by Rnd.GetInt. Nothing here keeps it off cells the snake already
        /// occupies.
        /// </summary>
        private Vector2 _pickUpPos;

        // Indica si se completó el juego
        public bool CompletedGame = false;

        // Contiene cuando muestra la pantalla de trial
        public bool TrialScreen = false;

        private Vector2 _curPos;

        // Movimiento
        private double _nextMovement;
        /// <summary>
        /// Death countdown in ms, set to 3000 on death. ResetLevel runs once it drops below zero.
        /// </summary>
        private double _dieTime;

        /// <summary>
        /// Occupancy grid indexed [column, row], holding 1 where a body segment sits. FillMap
        /// rebuilds it every unpaused, living frame.
        /// </summary>
        private int[,] map = null;

        /// <summary>
        /// Clears the grid, then marks segments 1 to _nivel-1 and leaves the head out, so
        /// CheckIfDie compares the head against the body only. With _nivel 3, the cells of
        /// _estela[1] and _estela[2] become 1.
        /// </summary>
        public void FillMap()
        {
            for (int i = 0; i < map.GetLength(0); i++)
            {
                for (int ii = 0; ii < map.GetLength(1); ii++)
                {
                    map[i, ii] = 0;
                }
            }

            for (int iEstela = 1; iEstela < _nivel; iEstela++)
            {
                // The int casts are exact because positions only ever change by whole steps of 1.
                map[(int)_estela[iEstela].Position.X, (int)_estela[iEstela].Position.Y] = 1;
            }
        }

        /// <summary>
        /// The bounds test comes first because a negative head coordinate would throw on the map
        /// lookup.
        /// </summary>
        public bool CheckIfDie()
        {
            if ((_estela[0].Position.X < 0) || (_estela[0].Position.Y < 0) || (_estela[0].Position.X >= GridGround.SizeX) || (_estela[0].Position.Y >= GridGround.SizeZ))
                return true;
            if (map[(int)_estela[0].Position.X, (int)_estela[0].Position.Y] == 1)
                return true;
            return false;
        }

        /// <summary>
        /// The difficulty table must be filled before the ResetLevel call at the end, since
        /// ResetLevel reads it.
        /// </summary>
        public void LoadContent(ContentManager content)
        {

            // A higher index plays faster: the step interval falls from 500 ms to 100 ms while
            // animation speed rises from 1 to 5.
            _dificultades = new structDificultad[4];

            _dificultades[0].PlaySpeed = 1.0;
            _dificultades[0].WaitingTime = 500.0;

            _dificultades[1].PlaySpeed = 2.0;
            _dificultades[1].WaitingTime = 250.0;

            _dificultades[2].PlaySpeed = 4.0;
            _dificultades[2].WaitingTime = 150.0;

            _dificultades[3].PlaySpeed = 5.0;
            _dificultades[3].WaitingTime = 100.0;

            _playHeaderTexture = content.Load<Texture2D>("playHeader");
             
            _gridGround = new GridGround();
            _gridGround.LoadContent(content);

            // 13 columns by 9 rows; the 6.5 and 4.5 used in Draw are half of these.
            map = new int[13, 9];
            
            // Cargo los 101 avatares
            for (int i = 0; i < 101; i++)
            {
                // 101 avatars cover up to 100 segments plus the pickup at index _nivel.
                Avatar a = new Avatar();
                a.LoadContent(content);
                _avatares.Add(a);
                a.PlaySpeed = 4.0;
            }

            // Reseteo las varibles de control
            ResetLevel();
        }


        /// <summary>
        /// Copies each entry one slot toward the tail, from _nivel down to 1, so the old head cell
        /// becomes segment 1. Going from the tail avoids overwriting entries not yet copied: with
        /// _nivel 2, entry 2 takes entry 1, then entry 1 takes entry 0.
        /// </summary>
        private void MoverEstela()
        {
            for (int i = _nivel ; i >= 1; i--)
            {
                _estela[i] = _estela[i-1];
            }
        }

        /// <summary>
        /// Starts a run at length 1 with the head at (1, 0) heading Right, picks a new pickup cell,
        /// clears the flags and applies the current difficulty's speeds. LoadContent calls it, and
        /// so does the end of the death countdown.
        /// </summary>
        public void ResetLevel()
        {
            Return = false;
            TrialScreen = false;
            CompletedGame = false;
            _nivel = 1;

            _curPos.X = 1;
            _curPos.Y = 1;

            // Head starts one cell right of x 0; _curPos is set but never read.
            _estela[0].Position.X = 1;
            _estela[0].Position.Y = 0;

            _direccion = enumDirections.Right;
            // The first step waits one full interval.
            _nextMovement = _dificultades[CurrentDifficulty].WaitingTime;
            _proxDireccion = _direccion;

            // With _nivel at 1, the pickup is avatar 1, the next one to join.
            _pickUpAvatar = _avatares[_nivel];
            _pickUpPos = new Vector2(Rnd.GetInt(0, 12), Rnd.GetInt(0, 8));
            _createAvatarNextStep = false;
            _die = false;

            foreach (Avatar avatar in _avatares)
            {
                if (avatar == null)
                    continue;

                avatar.PlaySpeed = _dificultades[CurrentDifficulty].PlaySpeed;
            }

            _TimeToNextMovement = _dificultades[CurrentDifficulty].WaitingTime;
        }

        /// <summary>
        /// Stops every sound first so tracks never overlap, then plays the track for _currentMusic.
        /// </summary>
        public void ChangeMusic()
        {

            SoundManager.Instance.StopAll();

            switch (_currentMusic) 
            {
                case 1:
                    SoundManager.Instance.PlayMusic("Cancion1");
                    break;
                case 2:
                    SoundManager.Instance.PlayMusic("Cancion2");
                    break;
                case 3:
                    SoundManager.Instance.PlayMusic("Cancion3");
                    break;
                case 4:
                    SoundManager.Instance.PlayMusic("Cancion4");
                    break;
                case 5:
                    SoundManager.Instance.PlayMusic("MainMenu");
                    break;
                case 6:
                    // todo apagado
                    break;
            }

        }

        /// <summary>
        /// Handles music and the screen flags first, then, unless paused, counts down the step
        /// timer and reads direction input. It then either plays the death sequence or steps and
        /// animates the snake. The map is rebuilt and death checked after the step, so collisions
        /// use the new head cell.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (XNAInput.VP1.B)
            {
                
                _currentMusic++;
                if (_currentMusic > 6) _currentMusic = 1;
                ChangeMusic();
            }
            // These flags are only ever set here; ResetLevel clears them.
            if (_nivel >= 9 && Guide.IsTrialMode)
            {
                TrialScreen = true;
            }
            if (_nivel >= 100)
            {
                CompletedGame = true;
            }

            if (XNAInput.VP1.Back)
                Return = true;

            if (!_pause)
            {
                if (_avatarPrincipal != null)
                {
                    // Puts the avatar assigned through AvatarPrincipal in the head slot, and the
                    // replaced avatar leaves the list.
                    if (_avatarPrincipal != _avatares[0])
                    {
                        _avatares[0] = _avatarPrincipal;
                    }
                }
                if (XNAInput.VP1.Start)
                {
                    _pause = true;
                }

                _nextMovement -= gameTime.ElapsedGameTime.TotalMilliseconds;

                // Later checks win, so when several directions are held, Right beats Left, Left
                // beats Up and Up beats Down.
                if (XNAInput.VP1.DownH || XNAInput.VP1.LSDownH) _proxDireccion = enumDirections.Down;
                if (XNAInput.VP1.UpH || XNAInput.VP1.LSUpH) _proxDireccion = enumDirections.Up;
                if (XNAInput.VP1.LeftH || XNAInput.VP1.LSLeftH) _proxDireccion = enumDirections.Left;
                if (XNAInput.VP1.RightH || XNAInput.VP1.LSRightH) _proxDireccion = enumDirections.Right;

                /* Me auto-modifico la dirección a la que puedo:
                * Si estoy yendo para la izquierda, no me puedo mover para la derecha
                * Si estoy yendo para la derecha, no me puedo mover para la izquierda
                * Si estoy yendo para arriba, no me puedo mover para abajo
                * Si estoy yendo para abajo, no me puedo mover para arriba
                */
                if (_die)
                {
                    // On death, each segment faces its last heading and faints in place.
                    for (int i = 0; i < _nivel; i++)
                    {
                        switch (_estela[i].Direction)
                        {
                            case enumDirections.Up:
                                _avatares[i].FaceAngle = 180.0;
                                break;
                            case enumDirections.Left:
                                _avatares[i].FaceAngle = 270.0;
                                break;
                            case enumDirections.Right:
                                _avatares[i].FaceAngle = 90.0;
                                break;
                            case enumDirections.Down:
                                _avatares[i].FaceAngle = 0.0;
                                break;
                        }

                        _avatares[i].CurrentAnim = Avatar.AvatarAnimationEnum.Faint;
                        _avatares[i].Update(gameTime);
                    }

                    _dieTime -= gameTime.ElapsedGameTime.TotalMilliseconds;

                    // After 3000 ms the whole run restarts at length 1.
                    if (_dieTime < 0.0)
                    {
                        ResetLevel();
                    }
                }
                else
                {
                    if (_nextMovement < 0.0)
                    {
                        // A request to reverse straight into the body is refused and the old
                        // heading kept: moving Right and pressing Left keeps Right.
                        if (!(((_proxDireccion == enumDirections.Up) && (_direccion == enumDirections.Down)) ||
                            ((_proxDireccion == enumDirections.Down) && (_direccion == enumDirections.Up)) ||
                            ((_proxDireccion == enumDirections.Left) && (_direccion == enumDirections.Right)) ||
                            ((_proxDireccion == enumDirections.Right) && (_direccion == enumDirections.Left))))
                        {
                            _direccion = _proxDireccion;
                        }


                        // The trail shifts before the head moves, so segment 1 takes the head's
                        // previous cell.
                        MoverEstela();

                        switch (_direccion)
                        {
                            case enumDirections.Up:
                                _estela[0].Position.Y--;
                                break;
                            case enumDirections.Down:
                                _estela[0].Position.Y++;
                                break;
                            case enumDirections.Left:
                                _estela[0].Position.X--;
                                break;
                            case enumDirections.Right:
                                _estela[0].Position.X++;
                                break;
                        }

                        _estela[0].Direction = _direccion;

                        _nextMovement = _TimeToNextMovement;

                        // Growth lands one step after the head reaches the pickup. At length 1,
                        // say the head reaches the pickup at step n. At step n+1, MoverEstela
                        // copies that cell into entry 1, the head moves on, and _nivel becomes 2,
                        // so entry 1 is drawn as the new segment. A fresh pickup avatar and cell
                        // are then chosen.
                        if (_createAvatarNextStep)
                        {
                            _createAvatarNextStep = false;
                            _nivel++;
                            _pickUpAvatar = _avatares[_nivel];
                            _pickUpPos = new Vector2(Rnd.GetInt(0, 12), Rnd.GetInt(0, 8));
                        }

                        // This flag also hides the pickup in Draw until the next step.
                        if (_estela[0].Position == _pickUpPos)
                        {
                            _createAvatarNextStep = true;
                            SoundManager.Instance.Play("AgarroAvatar");
                        }
                    }

                    for (int i = 0; i < _nivel; i++)
                    {
                        switch (_estela[i].Direction)
                        {
                            case enumDirections.Up:
                                _avatares[i].FaceAngle = 180.0;
                                break;
                            case enumDirections.Left:
                                _avatares[i].FaceAngle = 270.0;
                                break;
                            case enumDirections.Right:
                                _avatares[i].FaceAngle = 90.0;
                                break;
                            case enumDirections.Down:
                                _avatares[i].FaceAngle = 0.0;
                                break;
                        }

                        _avatares[i].CurrentAnim = Avatar.AvatarAnimationEnum.Run;
                        _avatares[i].Update(gameTime);
                    }
                    FillMap();

                    if (CheckIfDie())
                    {
                        SoundManager.Instance.Play("Murio");
                        _die = true;
                        _dieTime = 3000.0;
                    }
                }

                // The pickup stands idle in every unpaused frame, alive or dead.
                _pickUpAvatar.CurrentAnim = Avatar.AvatarAnimationEnum.Stand;
                _pickUpAvatar.Update(gameTime);
            }
            else
            {
                if (XNAInput.VP1.Start)
                {
                    _pause = false;
                }
            }
        }

        /// <summary>
        /// Grid cell (x, y) maps to world X = 5.5 - x and Z = 3.5 - y. The 3D grid and avatars are
        /// drawn first, then the 2D header and count on top.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, Matrix view, Matrix projection)
        {
            // Dibujo la grilla
            _gridGround.Draw(view, projection);



            // Dibujo los avatares e ingreso un delta de movimiento
            float _deltaMovement = (float)((_TimeToNextMovement - _nextMovement) / _TimeToNextMovement);
            // Gives the share of the interval elapsed, minus 1: near -1 right after a step, rising
            // toward 0. With a 300 ms interval and 75 ms left, (300 - 75) / 300 - 1 = -0.25, so
            // each segment is drawn a quarter cell behind its cell along its heading.
            _deltaMovement--;

            for (int i = 0; i < _nivel; i++)
            {
                // While dead, positions are not updated, so segments faint where they were last
                // drawn.
                if (!_die)
                {
                    // Se posiciona respecto a la coordenada 0,0
                    _avatares[i].Position.X = -_estela[i].Position.X + 6.5f - 1.0f;
                    _avatares[i].Position.Z = -_estela[i].Position.Y + 4.5f - 1.0f;

                    // Se agrega un delta para que el movimiento sea homogéneo
                    switch (_estela[i].Direction)
                    {
                        case enumDirections.Up:
                            _avatares[i].Position.Z += _deltaMovement;
                            break;
                        case enumDirections.Down:
                            _avatares[i].Position.Z -= _deltaMovement;
                            break;
                        case enumDirections.Right:
                            _avatares[i].Position.X -= _deltaMovement;
                            break;
                        case enumDirections.Left:
                            _avatares[i].Position.X += _deltaMovement;
                            break;
                    }
                }

                _avatares[i].Draw(view, projection);               
            }

            // Se dibuja el avatar a recoger
            if (!_createAvatarNextStep)
            {
                // Uses the same cell-to-world mapping as the segments, without interpolation.
                _pickUpAvatar.Position.X = -_pickUpPos.X + 6.5f - 1.0f;
                _pickUpAvatar.Position.Z = -_pickUpPos.Y + 4.5f - 1.0f;
                _pickUpAvatar.Draw(view, projection);
            }

            // Dibujo el encabezado
            spriteBatch.Draw(_playHeaderTexture, new Vector2(0, 0), Color.White);


            // Escribo la cantidad de avatars que llevo
            XNAFont.DrawFontWithShadow("Arial23", "Avatars=" + _nivel, new Vector2(100f, 100f), Color.Yellow,
                Color.Black, spriteBatch); 
        }
    }
}
