/*
 * Runs a match-three puzzle on an 8x8 character grid, with a per-level picture that is revealed as
 * tiles are cleared. LoadContent loads textures and sets level 0. Each frame, Update reads the
 * first controller through XNAInput.VP1, and Draw2D renders the board, cursor, reveal gauge and
 * overlays from the same state. Update acts as a state machine: pause menu, level-complete menu,
 * then play, where the explosion and falling countdowns must reach zero before input is read
 * again. A swap that forms a run marks tiles in _mapInfo, HayFalling turns them into holes, and
 * MoveColumnsDown drops pieces one row at a time until CheckIfMatch3 finds no further runs.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace CustomAvatarAnimationSample
{
    public class Match3GirlsGame
    {
        private enum enumMove { left, right, up, down, center };
        #region Constants
        /// <summary>
        /// Number of Update calls that matched tiles flash before they become holes; Draw2D scales
        /// the flash colour by how much of it is left.
        /// </summary>
        private const int TIME_EXPLOSION = 25;
        /// <summary>
        /// Number of Update calls for each one-row drop; Draw2D slides falling tiles across 72
        /// pixels over this span, so with 9 ticks left the offset is (int)(72 - 0.9 * 72) = 7
        /// pixels.
        /// </summary>
        private const int TIME_FALLING = 10;

        #endregion

        #region Estructuras

        #endregion

        #region Variables
        /// <summary>
        /// Track slot read by ChangeMusic; Update steps it through 1..15 and wraps back to 1.
        /// </summary>
        private int _currentMusic = 1;
        private int _currentLevel = 0;

        /// <summary>
        /// Copy of _map taken just before a swap, put back when the swap forms no run.
        /// </summary>
        char[,] _lastMap = null;
        /// <summary>
        /// Board indexed [x, y] with y = 0 drawn at the top. Digit characters are piece kinds ('0'
        /// + kind), '#' is an empty cell and 'O' is a matched tile on its way to becoming empty.
        /// </summary>
        char[,] _map = null;
        /// <summary>
        /// Per-cell state kept parallel to _map. A 3 marks a tile in a matched run (drawn flashing,
        /// cleared by HayFalling), a 1 marks a cell at or above a hole in its column (drawn sliding
        /// down while falling), and 0 means at rest.
        /// </summary>
        byte[,] _mapInfo = null;

        private Texture2D _girls;
        private Texture2D _cursor = null;
        private Texture2D _fondo = null;
        private Texture2D _explotion = null;
        private Texture2D _texChica = null;
        private Texture2D _texSombra = null;
        private Texture2D _texLevelComplete = null;
        private Texture2D _texPauseMenu = null;
        private Texture2D _texGameComplete = null;

        /// <summary>
        /// Reveal pictures, one per level, indexed by _nivel in Draw2D, so _nivel must stay within
        /// 0..4 once LoadContent has filled this list.
        /// </summary>
        private List<Texture2D> _texChicas = new List<Texture2D>();
        private List<Texture2D> _texSombras = new List<Texture2D>();

        private Point _cur = new Point(0, 0);
        /// <summary>
        /// True after the first A press; the second A press attempts a swap between _lastSelection
        /// and the cursor.
        /// </summary>
        bool _haSeleccionado = false;
        Point _lastSelection = new Point(0, 0);

        /// <summary>
        /// Count of piece kinds; board generation and every refill draw kinds from Rnd.GetInt(0,
        /// CantPieces - 1).
        /// </summary>
        public int CantPieces = 4;
        /// <summary>
        /// Tiles still to clear on this level; each matched tile lowers it, and reaching zero or
        /// below completes the level. TotalLeftToMatch keeps the starting value for the reveal
        /// gauge.
        /// </summary>
        public int TilesLeftToMatch = 100;
        public int TotalLeftToMatch = 100;
        public int ShadowEndTop = 0;
        public int ShadowEndBottom = 570;

        public bool Gallery = false;
        /// <summary>
        /// Starts true so play opens on the pause overlay.
        /// </summary>
        private bool _pause = true;
        private bool _levelCompleated = false;
        private int _nivel = 0;
        TimeSpan _transcurredTime = new TimeSpan(0);
        public bool Return = false;

        private Match3GirlsGame.enumMove move;
        #endregion

        #region Properties

        /// <summary>
        /// Changes _nivel only; the level's piece count and targets apply once SetNivel or
        /// RestartLevel runs.
        /// </summary>
        public int StartLevel
        {
            get { return _nivel; }
            set
            {
                _nivel = value;
            }
        }
        #endregion

        #region Logic
        /// <summary>
        /// Returns false at the first cell holding '.' or '+', otherwise true, including for a grid
        /// with no cells; the two breaks leave both loops on the first hit.
        /// </summary>
        private bool IsLevelComplete(char[,] mapa)
        {
            bool complete = true;

            for (int iy = 0; iy < mapa.GetLength(1); iy++)
            {
                for (int ix = 0; ix < mapa.GetLength(0); ix++)
                {
                    if (mapa[ix, iy] == '.' || mapa[ix, iy] == '+')
                        { complete = false; break; }
                }
                if (!complete) break;
            }

            return complete;
        }
        /// <summary>
        /// Fills the board column by column, rerolling each cell while it would complete three
        /// equal pieces with the two cells to its left or the two above it. Cells are filled in
        /// increasing x and y, so those neighbours are already set, and a new board therefore
        /// starts with no ready-made run. The old _map and _mapInfo are replaced, and every
        /// _mapInfo entry starts at 0.
        /// </summary>
        private void CreateRandomMap(int sizeX, int sizeY, int maxTiles)
        {
            _map = new char[sizeX, sizeY];
            _mapInfo = new byte[sizeX, sizeY];

            for (int ix = 0; ix < sizeX; ix++)
            {
                for (int iy = 0; iy < sizeY; iy++)
                {
                    bool hayConflicto;
                    do
                    {
                        hayConflicto = false;
                        _map[ix, iy] = (char)('0' + Rnd.GetInt(0, maxTiles - 1));

                        if (ix >= 2)
                            if ((_map[ix, iy] == _map[ix - 1, iy]) && (_map[ix, iy] == _map[ix - 2, iy])) hayConflicto = true;

                        if (iy >= 2)
                            if ((_map[ix, iy] == _map[ix, iy - 1]) && (_map[ix, iy] == _map[ix, iy - 2])) hayConflicto = true;

                    } while (hayConflicto);

                    _mapInfo[ix, iy] = 0;
                }
            }
        }

        /// <summary>
        /// Stops all sounds, then starts the track mapped to _currentMusic. Slots 14 and 15 (and
        /// any unlisted value) start nothing, which leaves silence.
        /// </summary>
        public void ChangeMusic()
        {
            SoundManager.Instance.StopAll();
            switch (_currentMusic)
            {
                case 6:
                    {
                        SoundManager.Instance.PlayMusic("Cancion1");
                        break;
                    }
                case 7:
                    {
                        SoundManager.Instance.PlayMusic("Cancion2");
                        break;
                    }
                case 3:
                    {
                        SoundManager.Instance.PlayMusic("Cancion3");
                        break;
                    }
                case 4:
                    {
                        SoundManager.Instance.PlayMusic("Cancion4");
                        break;
                    }
                case 5:
                    {
                        SoundManager.Instance.PlayMusic("MainMenu");
                        break;
                    }
                case 1:
                    {
                        SoundManager.Instance.PlayMusic("Cancion5");
                        break;
                    }
                case 2:
                    {
                        SoundManager.Instance.PlayMusic("Cancion6");
                        break;
                    }
                case 8:
                    {
                        SoundManager.Instance.PlayMusic("Cancion7");
                        break;
                 }
                case 9:
                    {
                        SoundManager.Instance.PlayMusic("Cancion8");
                        break;
                    }
                case 10:
                    {
                        SoundManager.Instance.PlayMusic("Cancion9");
                        break;
                    }
                case 11:
                    {
                        SoundManager.Instance.PlayMusic("Cancion10");
                        break;
                    }
                case 12:
                    {
                        SoundManager.Instance.PlayMusic("Cancion11");
                        break;
                    }
                case 13:
                    {
                        SoundManager.Instance.PlayMusic("Cancion12");
                        break;
                    }
                case 14:
                    {
                        break;
                    }
            }

        }
        /// <summary>
        /// Must run before Draw2D, which reads these textures. SetNivel(0) applies level 0's piece
        /// count and tile target without building a board; Draw2D builds one on first use.
        /// </summary>
        public void LoadContent(ContentManager content)
        {
            _girls = content.Load<Texture2D>("animalesSinGrid");
            _cursor = content.Load<Texture2D>("cursor");
            _fondo = content.Load<Texture2D>("img3");
            _explotion = content.Load<Texture2D>("Explotion64x64");
            _texChicas.Add(content.Load<Texture2D>("pet01_chica"));
            _texChicas.Add(content.Load<Texture2D>("pet02_chica"));
            _texChicas.Add(content.Load<Texture2D>("pet03_chica"));
            _texChicas.Add(content.Load<Texture2D>("pet04_chica"));
            _texChicas.Add(content.Load<Texture2D>("pet05_chica"));
            _texPauseMenu = content.Load<Texture2D>("controls");
            _texLevelComplete = content.Load<Texture2D>("LevelComplete");
            _texGameComplete = content.Load<Texture2D>("ultimolevelcomplete");
            SetNivel(0);
        }

        /// <summary>
        /// Copies element by element into a new array of the same size, so later edits to _map
        /// leave the saved board untouched.
        /// </summary>
        private char[,] DuplicateMap(char[,] map)
        {
            char[,] mapOriginal = map;
            char[,] mapClonado = new char[mapOriginal.GetLength(0), mapOriginal.GetLength(1)];
            for (int iy = 0; iy < mapOriginal.GetLength(1); iy++)
            {
                for (int ix = 0; ix < mapOriginal.GetLength(0); ix++)
                {
                    mapClonado[ix, iy] = mapOriginal[ix, iy];
                }
            }

            return mapClonado;
        }

        /// <summary>
        /// Clears the exit and gallery flags, reopens the pause overlay and regenerates the board
        /// at the current _nivel.
        /// </summary>
        public void Reset()
        {
            Return = false;
            Gallery = false;
            _pause = true;
            _levelCompleated = false;
            RestartLevel();
        }

        /// <summary>
        /// Turns matched tiles into holes and reports whether any piece still has a hole below it.
        /// Every cell marked 3 first becomes 'O'. Each column is then scanned bottom-up: 'O'
        /// becomes '#', and every cell from the lowest hole upward is marked 1, the rest 0.
        /// Example: a column reading 2, 1, # from top to bottom gets marks 1, 1, 1 and returns
        /// true; 2, 1, 3 gets all 0.
        /// </summary>
        private bool HayFalling()
        {
            int sizeX = _map.GetLength(0);
            int sizeY = _map.GetLength(1);

            bool hayFalling = false;

            for (int iy = 0; iy < sizeY; iy++)
                for (int ix = 0; ix < sizeX; ix++)
                {
                    if (_mapInfo[ix, iy] == 3) _map[ix, iy] = 'O';
                }

            for (int ix = 0; ix < sizeX; ix++)
            {
                bool hayEspacioAbajo = false;

                // The top cell is refilled before the 'O'-to-'#' step, so a matched tile in row 0
                // is replaced by a new piece directly rather than left as a hole.
                if (_map[ix, 0] == '#' || _map[ix, 0] == 'O')
                {
                    _map[ix, 0] = (char)('0' + Rnd.GetInt(0, CantPieces - 1));
                }

                for (int iy = sizeY - 1; iy >= 0; iy--)
                {
                    if (_map[ix, iy] == 'O')
                    {
                        _map[ix, iy] = '#';
                    }
                    if (_map[ix, iy] == '#')
                    {
                        hayEspacioAbajo = true;
                    }
                    else if (hayEspacioAbajo)
                        hayFalling = true;

                    if (hayEspacioAbajo)
                    {
                        _mapInfo[ix, iy] = 1;
                    }
                    else
                        _mapInfo[ix, iy] = 0; ;
                }
            }

            return hayFalling;
        }
        /// <summary>
        /// Advances one frame of input and animation. Back sets Return on every call. The paused
        /// and level-complete states handle their own buttons and return before any play logic
        /// runs. In play, the explosion countdown is served first, then the falling countdown. Only
        /// when both are zero do the follow-up steps run (clear holes, drop one row, look for chain
        /// runs), followed by cursor and swap input, so input is ignored while tiles animate.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (XNAInput.VP1.Back)
            {
                Return = true;
            }

            if (_pause)
            {
                // While paused the board is frozen and the timer does not advance; X regenerates
                // the board without leaving the pause screen.
                if (XNAInput.VP1.Start) _pause = false;
                if (XNAInput.VP1.B)
                {
                    _currentMusic++;
                    if (_currentMusic > 15) _currentMusic = 1;
                    ChangeMusic();
                }
                if (XNAInput.VP1.Y)
                {
                    SoundManager.Instance.SoundEffectsOn = !SoundManager.Instance.SoundEffectsOn;
                }
                if (XNAInput.VP1.X)
                {
                    RestartLevel();
                }
                return;
            }

            if (_levelCompleated)
            {
                // X advances only outside trial mode and only while _nivel is below 4. On the last
                // level X does nothing, and Draw2D shows the game-complete image instead.
                if (XNAInput.VP1.X)
                {
                    if (Guide.IsTrialMode)
                    {
                        //mostrar el mensaje de que en trial mode solo se puede acceder al primer nivel para continuar hay que comprar el juego
                        Guide.BeginShowMessageBox("Info", "Only level 1 it is available in Trial Mode, to play the next level you need to buy the full version.", new string[] { "Ok" }, 0, MessageBoxIcon.Alert, null, null);
                    }
                    else
                    {
                        if (_nivel < 4)
                        {
                            _nivel++;
                            RestartLevel();
                            _levelCompleated = false;
                            return;
                        }
                    }
                }

                if (XNAInput.VP1.B)
                {
                    Return = true;
                }
                if (XNAInput.VP1.A)
                {
                    Gallery = true;
                }
                return;
            }
            else
            {
                if (XNAInput.VP1.B)
                {
                    _currentMusic++;
                    if (_currentMusic > 15) _currentMusic = 1;
                    ChangeMusic();
                }
                if (XNAInput.VP1.Y)
                {// Sound On/Off
                    SoundManager.Instance.SoundEffectsOn = !SoundManager.Instance.SoundEffectsOn;
                }
       
                // Elapsed time grows only during play, not while paused or on the completion
                // screen.
                _transcurredTime += gameTime.ElapsedGameTime;
                if (XNAInput.VP1.Start)
                    _pause = true;

                // Once the tile budget is used up, the level is marked complete and the next level
                // index is saved. On later frames the completion branch above returns early, so
                // the save runs once per completion.
                if (!_pause && TilesLeftToMatch <= 0)
                { _levelCompleated = true; SaveGameClass.Level = _nivel + 1; SaveGameClass.SaveGame(); }

                // Each call during a flash counts down and records a pending match, so the
                // follow-up runs on the first call after the flash ends.
                if (_explosionTime > 0)
                {
                    _explosionTime--;
                    _huboMatch3 = true;
                }
                else if (_falling1Time > 0)
                {
                    // _huboFalling1 also tells Draw2D to slide the tiles marked 1.
                    _huboFalling1 = true;
                    _falling1Time--;
                }
                else
                {
                    // After a flash, matched tiles become holes, and if anything must fall a drop
                    // of TIME_FALLING - 1 ticks starts. Runs formed by the refilled top cells are
                    // checked at once. A new explosion runs before the drop because its countdown
                    // is tested first.
                    if (_huboMatch3)
                    {
                        if (HayFalling()) _falling1Time = _falling1Time = TIME_FALLING - 1;
                        _huboMatch3 = false;
                        if (CheckIfMatch3(_map) > 0) _explosionTime = TIME_EXPLOSION;

                        return;
                    }
                    // After each drop tick, MoveColumnsDown moves pieces down one row, and another
                    // tick starts if holes remain. Once the board has settled, it is checked for
                    // chain runs.
                    if (_huboFalling1)
                    {
                        MoveColumnsDown(_map);
                        if (HayFalling())
                        {
                            _falling1Time = TIME_FALLING - 1;
                            return;
                        }
                        else
                            _huboFalling1 = false;
                        if (CheckIfMatch3(_map) > 0)
                        {
                            _explosionTime = TIME_EXPLOSION;
                            return;
                        }
                    }

                    if (XNAInput.VP1.Down || XNAInput.VP1.LSDown)
                    {
                        _cur.Y++;
                    }
                    if (XNAInput.VP1.X)
                    {
                        RestartLevel();
                        return;
                    }
                    if (XNAInput.VP1.Left || XNAInput.VP1.LSLeft)
                    {
                        _cur.X--;
                    }
                    if (XNAInput.VP1.Right || XNAInput.VP1.LSRight)
                    {
                        _cur.X++;
                    }
                    if (XNAInput.VP1.Up || XNAInput.VP1.LSUp)
                    {
                        _cur.Y--;
                    }

                    // Clamping after all moves keeps the cursor on the board; before a board
                    // exists, only the lower bound applies.
                    if (_cur.X < 0) _cur.X = 0;
                    if (_cur.Y < 0) _cur.Y = 0;

                    if (_map != null)
                    {
                        if (_cur.X >= _map.GetLength(0)) _cur.X = _map.GetLength(0) - 1;
                        if (_cur.Y >= _map.GetLength(1)) _cur.Y = _map.GetLength(1) - 1;
                    }

                    if (XNAInput.VP1.A)
                    {
                        if (!_haSeleccionado)
                        {
                            _haSeleccionado = true;
                            _lastSelection = _cur;
                        }
                        else
                        {
                            _haSeleccionado = false;

                            // The swap goes ahead only between two different cells that share a
                            // row or column and are one apart. Diagonal, distant or repeated picks
                            // play the error sound.
                            if ((_lastSelection != _cur) && (((_lastSelection.X == _cur.X) && (Math.Abs(_lastSelection.Y - _cur.Y) == 1)) || ((_lastSelection.Y == _cur.Y) && (Math.Abs(_lastSelection.X - _cur.X) == 1))))
                            {

                                // The board is saved first so a swap that forms no run can be
                                // undone by restoring this copy.
                                _lastMap = DuplicateMap(_map);

                                char charTmp = _map[_lastSelection.X, _lastSelection.Y];
                                _map[_lastSelection.X, _lastSelection.Y] = _map[_cur.X, _cur.Y];
                                _map[_cur.X, _cur.Y] = charTmp;

                                // CheckIfMatch3 marks run tiles and lowers TilesLeftToMatch
                                // itself. When it returns 0 nothing was marked, so restoring _map
                                // is enough.
                                if (CheckIfMatch3(_map) == 0)
                                {
                                    _map = _lastMap;
                                    SoundManager.Instance.Play("Error");
                                }
                                else
                                {
                                    _explosionTime = TIME_EXPLOSION;
                                }
                            }
                            else
                                SoundManager.Instance.Play("Error");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reapplies the current level's settings, which resets the tile target and the timer, then
        /// builds a new 8x8 board with that level's piece count.
        /// </summary>
        public void RestartLevel()
        {
            SetNivel(_nivel);
            CreateRandomMap(8, 8, CantPieces);
        }
        /// <summary>
        /// Finds every run of three or more equal pieces, first along rows, then along columns,
        /// ignoring '#' and 'O'. count holds the number of consecutive equal pairs ending at the
        /// current cell, so 2 means three in a row. When a run ends, or reaches the last cell, a
        /// backward walk marks each of its tiles 3 in _mapInfo and decrements TilesLeftToMatch.
        /// Returns the number of runs, not tiles; a tile in both a row run and a column run is
        /// marked and counted in each.
        /// </summary>
        private int CheckIfMatch3(char[,] map)
        {
            int sizeX = map.GetLength(0);
            int sizeY = map.GetLength(1);

            int count = 0;
            int handledTiles = 0;
            int ix, iy;

            for (iy = 0; iy < sizeY; iy++)
            {
                count = 0;
                for (ix = 1; ix < sizeX; ix++)
                {
                    if (((map[ix - 1, iy] == map[ix, iy]) && map[ix, iy] != '#') && map[ix, iy] != 'O') count++;
                    else
                    {

                        // Example: the row 1 1 1 2 arrives here at ix = 3 with count 2, and the
                        // walk back covers cells 2, 1 and 0.
                        if (count >= 2)
                        {
                            char character = map[ix - 1, iy];
                            handledTiles++;
                            int i;
                            for (i = ix - 1; i >= 0; i--)
                            {
                                if (map[i, iy] == character)
                                {
                                    _mapInfo[i, iy] = 3;
                                    TilesLeftToMatch--;
                                }
                                else
                                    break;



                            }
                            count = 0;

                        }
                        else
                            count = 0;
                    }
                    // A run touching the far edge never meets a breaking cell, so it is closed
                    // here, walking back from the last cell.
                    if ((ix == sizeX - 1) && (count >= 2))
                    {
                        char character = map[ix, iy];
                        handledTiles++;
                        int i;
                        for (i = ix; i >= 0; i--)
                        {
                            if (map[i, iy] == character)
                            {
                                _mapInfo[i, iy] = 3;
                                TilesLeftToMatch--;
                            }
                            else
                                break;



                        }
                        count = 0;

                    }
                }
            }
            count = 0;
            for (ix = 0; ix < sizeX; ix++)
            {
                count = 0;
                for (iy = 1; iy < sizeY; iy++)
                {
                    if (((map[ix, iy - 1] == map[ix, iy]) && map[ix, iy] != '#') && map[ix, iy] != 'O') count++;
                    else
                    {

                        if (count >= 2)
                        {
                            char character = map[ix, iy - 1];
                            handledTiles++;
                            int i;
                            for (i = iy - 1; i >= 0; i--)
                            {
                                if (map[ix, i] == character)
                                {
                                    _mapInfo[ix, i] = 3;
                                    TilesLeftToMatch--;
                                }
                                else
                                    break;



                            }
                            count = 0;

                        }
                        else
                            count = 0;
                    }
                    if ((iy == sizeY - 1) && (count >= 2))
                    {
                        char character = map[ix, iy];
                        handledTiles++;
                        int i;
                        for (i = iy; i >= 0; i--)
                        {
                            if (map[ix, i] == character)
                            {
                                _mapInfo[ix, i] = 3;
                                TilesLeftToMatch--;
                            }
                            else
                                break;



                        }
                        count = 0;

                    }
                }
            }

            // The sound plays once per call, however many runs were found.
            if (handledTiles > 0) SoundManager.Instance.Play("Match3");
            return handledTiles;
        }

        /// <summary>
        /// Moves every piece that has a hole anywhere below it down one row, because each '#'
        /// swapped upward is met again at the next smaller y and keeps rising. Example: a column
        /// reading A, B, # from top to bottom becomes #, A, B, and the top cell is then refilled
        /// with a random piece.
        /// </summary>
        private void MoveColumnsDown(char[,] map)
        {
            int sizeY = map.GetLength(1);
            int sizeX = map.GetLength(0);

            for (int x = 0; x < sizeX; x++)
            {
                for (int y = sizeY - 1; y >= 1; y--)
                {
                    if (map[x, y] == '#')
                    {
                        map[x, y] = map[x, y - 1];
                        map[x, y - 1] = '#';
                    }
                }
                if (map[x, 0] == '#') map[x, 0] = (char)('0' + Rnd.GetInt(0, CantPieces - 1));
            }

        }

        #endregion

        #region Draw

        /// <summary>
        /// Reads a 72x72 cell from a sheet laid out eight cells per row; girlNumber 10 gives column
        /// 2, row 1, so the source rectangle starts at (144, 72).
        /// </summary>
        public void DrawGirl(SpriteBatch spriteBatch, Vector2 pos, int girlNumber, Color color)
        {
            Rectangle sourceRectangle = new Rectangle((girlNumber % 8) * 72, (girlNumber / 8) * 72, 72, 72);
            spriteBatch.Draw(_girls, new Rectangle((int)pos.X, (int)pos.Y, 72, 72), sourceRectangle, color);
 
        }

        /// <summary>
        /// Draws only from current state and builds a board on the first call if none exists. Tiles
        /// sit on a 72-pixel grid starting at (105, 73).
        /// </summary>
        public void Draw2D(SpriteBatch spriteBatch)
        {
            _texChica = _texChicas[_nivel];
            
            if (_map == null)
            {
                CreateRandomMap(8, 8, CantPieces);

            }

            int offsetX = 105;
            int offsetY = 73;
            spriteBatch.Draw(_fondo, new Vector2(0, 0), Color.White);

            // Flash phase runs from 0 when an explosion starts (_explosionTime 25) to 255 when it
            // ends; it drives the sine and cosine colour cycling of marked tiles.
            int sc = (int)(255 - (_explosionTime / (double)TIME_EXPLOSION) * 255);

            // Slide offset for falling tiles. It grows toward 72 pixels (one row) as _falling1Time
            // reaches 0, just before MoveColumnsDown moves them for real.
            int falling = (int)(72 - (_falling1Time / (double)TIME_FALLING) * 72);

            for (int iy = 0; iy < _map.GetLength(1); iy++)
            {
                for (int ix = 0; ix < _map.GetLength(0); ix++)
                {
                    if (_map[ix, iy] == '#') continue;

                    Color colorCurrent = Color.White;

                    if (_mapInfo[ix, iy] == 3)
                    {
                        colorCurrent = new Color(new Vector3(1, (float)Math.Abs(Math.Sin((sc / (double)255) * Math.PI*3)), (float)Math.Abs(Math.Cos((sc / (double)255) * Math.PI*3))));
                    }

                    // Cells marked 1 slide only while a drop is in progress; on the frame
                    // HayFalling marks them, they are still drawn in place.
                    if (_huboFalling1 && (_mapInfo[ix, iy] == 1))
                    {
                        DrawGirl(spriteBatch, new Vector2(ix * 72 + offsetX, iy * 72 + offsetY + falling), _map[ix, iy] - '0',colorCurrent);
                    }
                    else
                        DrawGirl(spriteBatch, new Vector2(ix * 72 + offsetX, iy * 72 + offsetY), _map[ix, iy] - '0',colorCurrent);

                }
            }

            // Cursors are hidden during a flash, and the first pick of a pair is tinted red.
            if (_explosionTime <= 0)
            {
                if (_haSeleccionado)
                    spriteBatch.Draw(_cursor, new Vector2(_lastSelection.X * 72 + offsetX, _lastSelection.Y * 72 + offsetY), Color.Red);

                spriteBatch.Draw(_cursor, new Vector2(_cur.X * 72 + offsetX, _cur.Y * 72 + offsetY), Color.White);
            }
            // Clamping keeps the gauge within full height. Example at level 0: 300 of 600 left
            // gives invisibleHeight 288, so only the bottom 288 rows of the picture are drawn,
            // shifted down by the same amount.
            if (TilesLeftToMatch < 0) TilesLeftToMatch = 0;
            int invisibleHeight = (int)(576 * ((double)TilesLeftToMatch / TotalLeftToMatch));
            spriteBatch.Draw(_texChica, new Rectangle(730, 70 + invisibleHeight, _texChica.Width, 576 - invisibleHeight), new Rectangle(0, invisibleHeight, _texChica.Width, 576 - invisibleHeight), Color.White);

            if (_levelCompleated)
            {

                if (_nivel == 4)
                    DrawImageCentered(_texGameComplete, spriteBatch);
                else
                    DrawImageCentered(_texLevelComplete, spriteBatch);
                // Minutes, seconds and hundredths are joined without zero padding, so 1 minute
                // 5.07 seconds shows as 1:5:7.
                XNAFont.DrawFontWithShadow("Arial30", "Elapsed Time = " + _transcurredTime.Minutes + ":" + _transcurredTime.Seconds + ":" + (_transcurredTime.Milliseconds / 10).ToString(), new Vector2(300f, 500f), Color.White, Color.Black, spriteBatch);
            }
            if (_pause)
                DrawImageCentered(_texPauseMenu, spriteBatch);

        }

        /// <summary>
        /// Centres the texture on a 1280x720 screen; a texture larger than that gets negative
        /// coordinates.
        /// </summary>
        public void DrawImageCentered(Texture2D texture, SpriteBatch spriteBatch)
        {
            int x = (1280 - texture.Width) / 2;
            int y = (720 - texture.Height) / 2;
            spriteBatch.Draw(texture, new Vector2(x, y), Color.White);
        }

        public void Draw3D(Matrix view, Matrix projection)
        {

        }
        #endregion

        /// <summary>
        /// Resets the defaults, then applies the per-level piece count, tile target and shadow
        /// bounds; an unlisted level keeps 4 pieces and 100 tiles. Also zeroes the elapsed time,
        /// but does not rebuild the board.
        /// </summary>
        public void SetNivel(int nivel)
        {
            CantPieces = 4;
            TilesLeftToMatch = 100;
            TotalLeftToMatch = 100;
            _nivel = nivel;
            this._transcurredTime = new TimeSpan(0);
            switch (nivel)
            {
                case 0:
                    CantPieces = 4;
                    TilesLeftToMatch = 600;
                    TotalLeftToMatch = 600;
                    ShadowEndTop = 29;
                    ShadowEndBottom = 590;
                    break;
                case 1:
                    CantPieces = 5;
                    TilesLeftToMatch = 400;
                    TotalLeftToMatch = 400;
                    ShadowEndTop = 8;
                    ShadowEndBottom = 591;
                    break;
                case 2:
                    CantPieces = 6;
                    TilesLeftToMatch = 300;
                    TotalLeftToMatch = 300;
                    ShadowEndTop = 11;
                    ShadowEndBottom = 595;
                    break;
                case 3:
                    CantPieces = 7;
                    TilesLeftToMatch = 200;
                    TotalLeftToMatch = 200;
                    ShadowEndTop = 10;
                    ShadowEndBottom = 580;
                    break;
                case 4:
                    CantPieces = 8;
                    TilesLeftToMatch = 150;
                    TotalLeftToMatch = 150;
                    ShadowEndTop = 4;
                    ShadowEndBottom = 588;
                    break;
                default:
                    break;
            }

        }
        private int cx = 0;
        private int cy = 0;

        /// <summary>
        /// Countdowns measured in Update calls; while either is above zero, Update skips input and
        /// Draw2D animates.
        /// </summary>
        private int _explosionTime = 0;
        private int _falling1Time = 0;

        /// <summary>
        /// Set during a countdown so that Update runs the matching follow-up once that countdown
        /// reaches zero.
        /// </summary>
        private bool _huboMatch3 = false;
        private bool _huboFalling1 = false;

        private Vector3 _pos = new Vector3(0f, 0f, 0f);
    }
}
