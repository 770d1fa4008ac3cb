/*
 * Runs a grid-pushing puzzle in which each level is a char grid: '#' is a wall, '.' a goal, '$' a
 * crate, '*' a crate on a goal, '@' the avatar and '+' the avatar on a goal. Update reads the pad,
 * moves the avatar and pushes crates by rewriting cells in _map, then counts down a 20-frame
 * transition during which Draw3D slides the avatar (and any pushed crate) between cells over a
 * copy of the grid with those pieces removed. SokoMaps must be set before LoadContent, which loads
 * level 0, and Update runs before Draw2D and Draw3D each frame. SaveGameClass keeps the highest
 * level reached in isolated storage, and Rnd wraps one shared System.Random.
 */
using System;
using System.IO.IsolatedStorage;
using System.IO;
using Microsoft.Xna.Framework;

namespace CustomAvatarAnimationSample
{
	public class AvatarBanGame
	{
		#region Members
		/// <summary>
		/// One instance of each piece is shared by every cell: Draw3D moves it to each cell's
		/// position and draws it again.
		/// </summary>
		private Objeto _cube = new Objeto();
		private Objeto _target = new Objeto();
		private Objeto _wall = new Objeto();
		private Avatar _mainAvatar = new Avatar();
		
		// Movement
		private char[,] _map = null;
		/// <summary>
		/// Copy of _map taken before a move, with the avatar's origin and destination cells reduced
		/// to floor or goal, so the static grid can be drawn while the mover is drawn in between
		/// cells.
		/// </summary>
		private char[,] _lastMap = null;
		/// <summary>
		/// Frames left in the current move animation; 0 or less means idle and accepting input.
		/// </summary>
		private int _transitionTime = 0;
		/// <summary>
		/// A move sets the counter to 19 and each later Update lowers it by one, so an animation
		/// lasts 19 frames after the frame that started it.
		/// </summary>
		public const int TRANSITION_TIME = 20;
		/// <summary>
		/// True when the last move pushed a crate, so Draw3D also draws that crate one cell ahead
		/// of the sliding avatar.
		/// </summary>
		private bool _transitionWithCube = false;
		private Microsoft.Xna.Framework.Graphics.Model _groundModel = null;
		private Microsoft.Xna.Framework.Graphics.Texture2D _headerTexture = null;
		private Microsoft.Xna.Framework.Graphics.Texture2D _nextLevelTexture = null;
		private Microsoft.Xna.Framework.Graphics.Texture2D _gameCompleteTexture = null;
		private Microsoft.Xna.Framework.Graphics.Texture2D _CreditsTexture = null;
		/// <summary>
		/// Shows the level-complete screen until A is pressed.
		/// </summary>
		private bool _goingNextLevel = false;
		/// <summary>
		/// Set once the level index passes the last one; the finish screen stays until A sets
		/// Return.
		/// </summary>
		private bool _completeLastLevel = false;

		// Levels
		private int _currentLevel = 0;
		/// <summary>
		/// Writes the level index directly; the grid for it is loaded only on the next Reset,
		/// NextLevel or PreviousLevel.
		/// </summary>
		public int StartLevel
		{
			get
			{ return _currentLevel; }
			set { _currentLevel = value; }
		}
		/// <summary>
		/// Cycles 1 to 15 with the B button; 1 to 13 each start a track, while 14 and 15 leave all
		/// sound stopped and Draw2D shows "mute".
		/// </summary>
		private int _currentMusic = 1;

		// Steps
		private int _step = 0;
		/// <summary>
		/// center stands for no direction held, which sets the standing animation.
		/// </summary>
		private enum enumMove
		{
			left,
			right,
			up,
			down,
			center
		}
		/// <summary>
		/// Chosen when a move starts and kept through the transition, so Draw3D knows which way to
		/// slide the avatar.
		/// </summary>
		private enumMove move;

		//Sokobanmaps
		private SokobanMaps levels;

		public SokobanMaps SokoMaps
		{
			get { return this.levels; }
			set { this.levels = value; }
		}

		// Return
		public bool Return = false;

		/// <summary>
		/// Returns false as soon as any '.' or '+' is found, that is any goal without a crate, even
		/// one under the avatar; both loops break out early, and a grid with no goals returns true.
		/// </summary>
		private bool IsLevelComplete(char[,] mapa)
		{
			bool is_complete = true;
			for (int j = 0; j < mapa.GetLength(1); j++)
			{
				for (int i = 0; i < mapa.GetLength(0); i++)
				{
					if (mapa[i, j] == '.' || mapa[i, j] == '+')
					{
						is_complete = false;
						break;
					}
				}
				if (is_complete == false)
					break;
			}

			return is_complete;
		}

		/// <summary>
		/// Stops everything first, so 14, 15 or any other unmatched value ends in silence.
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
					SoundManager.Instance.PlayMusic("Cancion5");
					break;

				case 7:
					SoundManager.Instance.PlayMusic("Cancion6");
					break;

				case 8:
					SoundManager.Instance.PlayMusic("Cancion7");
					break;

				case 9:
					SoundManager.Instance.PlayMusic("Cancion8");
					break;

				case 10:
					SoundManager.Instance.PlayMusic("Cancion9");
					break;

				case 11:
					SoundManager.Instance.PlayMusic("Cancion10");
					break;

				case 12:
					SoundManager.Instance.PlayMusic("Cancion11");
					break;

				case 13:
					SoundManager.Instance.PlayMusic("Cancion12");
					break;
				case 14:
					break;
			}
		}



		/// <summary>
		/// From the last index, 31, this sets the finish flag and keeps the old grid; otherwise it
		/// loads the next grid and shows the level-complete screen.
		/// </summary>
		public void NextLevel()
		{
			_step = 0;
			_currentLevel++;
			_transitionTime = 0;
			if (_currentLevel >= 32)
				_completeLastLevel = true;
			else
			{
				_goingNextLevel = true;
				_map = SokoMaps.GetCopy(_currentLevel);
				_lastMap = DuplicateMap(_map);
			}

			// Saves only when the new index is a real level (31 or less) above the saved one, e.g.
			// finishing level 4 with 3 saved writes 5.
			if (this._currentLevel > SaveGameClass.Level && this._currentLevel <= 31)
			{
				SaveGameClass.Level = this._currentLevel;
				SaveGameClass.SaveGame();
			}
		}

		/// <summary>
		/// Going back from 0 wraps to index 89; the step count is left as it was.
		/// </summary>
		public void PreviousLevel()
		{
			_currentLevel--; ;
			if (_currentLevel < 0)
				_currentLevel = 89;
			_transitionTime = 0;
			_map = SokoMaps.GetCopy(_currentLevel);
			_lastMap = DuplicateMap(_map);
		}

		public Avatar GetMainAvatar()
		{
			return _mainAvatar;
		}

		public void SetMainAvatar(Avatar avatar)
		{
			_mainAvatar = avatar;
		}

		
		/// <summary>
		/// The crate model is scaled down and offset to sit on its cell; the first grid comes from
		/// SokoMaps, so that must already be assigned.
		/// </summary>
		public void LoadContent(Microsoft.Xna.Framework.Content.ContentManager content)
		{
			_cube.LoadContent(content, "crate");
			_cube.Scale = 0.01f;
			_cube.Offset = new Microsoft.Xna.Framework.Vector3(-0.01f, 0.5599998f, 0.5899997f);
			_target.LoadContent(content, "cuadro_blanco");
			_wall.LoadContent(content, "cuadro_negro");

			_mainAvatar.LoadContent(content);

			_map = this.SokoMaps.GetCopy(0);
			_lastMap = DuplicateMap(_map);

			_groundModel = content.Load<Microsoft.Xna.Framework.Graphics.Model>("ground");

			_headerTexture = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("playHeader");
			_gameCompleteTexture = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("finishGame");
			_nextLevelTexture = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("LevelComplete");

		}

		/// <summary>
		/// Copies every cell into a new array, so later edits to one grid leave the other
		/// unchanged.
		/// </summary>
		private char[,] DuplicateMap(char[,] map)
		{
			char[,] _to_return = new char[map.GetLength(0), map.GetLength(1)];

			for (int j = 0; j < map.GetLength(1); j++)
				for (int i = 0; i < map.GetLength(0); i++)
					_to_return[i, j] = map[i, j];

			return _to_return;
		}

		/// <summary>
		/// Restarts the current level, clearing both overlay screens, the transition and the step
		/// count.
		/// </summary>
		public void Reset()
		{
			this.Return = false;
			_transitionTime = 0;
			_completeLastLevel = false;
			_goingNextLevel = false;
			_map = this.SokoMaps.GetCopy(_currentLevel);
			_lastMap = DuplicateMap(_map);
			_step = 0;			
		}

		/// <summary>
		/// Three modes in order: finish screen, level-complete screen, then normal play, which
		/// handles Back, song change, restart and movement.
		/// </summary>
		public void Update(Microsoft.Xna.Framework.GameTime gameTime)
		{
			if (_completeLastLevel)
			{
				if (XNAInput.VP1.A)
				{
					this.Return = true;
				}
			}
			else if (_goingNextLevel)
			{
				if (XNAInput.VP1.A)
					_goingNextLevel = false;
			}
			else
			{
				if (XNAInput.VP1.Back)
				{
					this.Return = true;
				}
				if (XNAInput.VP1.B)
				{
					_currentMusic++;
					// 15 wraps back to 1, e.g. pressing B at 15 plays song 1.
					if (_currentMusic > 15) _currentMusic = 1;
					ChangeMusic();
				}
				// On a restart frame the movement code and the avatar animation update are
				// skipped.
				if (XNAInput.VP1.Y)
				{
					Reset();
				}
				else
				{
					// New moves are read only when the previous animation has finished.
					if (_transitionTime <= 0)
					{
						move = enumMove.center;
						// Each later check overwrites the earlier one, so with several directions
						// held up wins over right, right over left and left over down.
						if (XNAInput.VP1.DownH || XNAInput.VP1.LSDownH) move = enumMove.down;
						if (XNAInput.VP1.LeftH || XNAInput.VP1.LSLeftH) move = enumMove.left;
						if (XNAInput.VP1.RightH || XNAInput.VP1.LSRightH) move = enumMove.right;
						if (XNAInput.VP1.UpH || XNAInput.VP1.LSUpH) move = enumMove.up;

						#region Find avatar
						// Scans row by row for '@' or '+'; if neither is found, cx and cy keep
						// their values from the last search.
						bool avatarFound = false;
						bool avatarOnGoal = false;
						for (int i = 0; i < this._map.GetLength(1); i++)
						{
							for (int j = 0; j < this._map.GetLength(0); j++)
							{
								if ((this._map[j, i] == '@' || this._map[j, i] == '+'))
								{
									if (this._map[j, i] == '+')
										avatarOnGoal = true;
									cx = j;
									cy = i;
									avatarFound = true;
									break;
								}
							}
							if (avatarFound)
								break;
						}
						#endregion

						// Last valid column and row indexes, used to keep one or two cells ahead
						// inside the grid.
						int bw = this._map.GetLength(0) - 1;
						int bh = this._map.GetLength(1) - 1;

						// Refreshed on every idle frame, even when no move follows.
						_lastMap = DuplicateMap(this._map);
						switch (move)
						{
							case enumMove.left:
								// Allowed when the cell to the left is floor or goal, or holds a
								// crate with floor or goal beyond it; && binds tighter than ||, so
								// the two-cell check applies only to the crate case. Example:
								// avatar at column 3, '$' at 2, '.' at 1 gives '*' at 1, '@' at 2
								// and ' ' at 3.
								if (cx >= 1 && ((_map[cx - 1, cy] == ' ' || _map[cx - 1, cy] == '.') ||
									(_map[cx - 1, cy] == '$' || _map[cx - 1, cy] == '*') && (cx >= 2) && (_map[cx - 2, cy] == ' ' || _map[cx - 2, cy] == '.')))
								{
									if (cx >= 2 && (_map[cx - 1, cy] == '$' || _map[cx - 1, cy] == '*'))
									{
										if (_map[cx - 2, cy] == '.')
											_map[cx - 2, cy] = '*';
										else
											_map[cx - 2, cy] = '$';
										_transitionWithCube = true;
									}
									else
										_transitionWithCube = false;


									// The avatar becomes '+' when its new cell had a goal, either
									// bare or under the crate it just pushed.
									if ((_map[cx - 1, cy] == '.') || (_map[cx - 1, cy] == '*'))
										_map[cx - 1, cy] = '+';
									else
										_map[cx - 1, cy] = '@';
									// Restores the goal the avatar was standing on, or plain
									// floor.
									if (avatarOnGoal)
										_map[cx, cy] = '.';
									else
										_map[cx, cy] = ' ';

									//last map
									if ((_lastMap[cx - 1, cy] == '*') || (_lastMap[cx - 1, cy] == '.'))
										_lastMap[cx - 1, cy] = '.';
									else
										_lastMap[cx - 1, cy] = ' ';
									// In _lastMap the pushed crate's new cell stays as it was, so
									// during the slide the crate appears only once, drawn by
									// Draw3D's moving crate.
									if (avatarOnGoal)
										_lastMap[cx, cy] = '.';
									else
										_lastMap[cx, cy] = ' ';
									// Starting at 19 rather than 20 makes the first drawn offset
									// 0.05 instead of 0.
									_transitionTime = TRANSITION_TIME - 1;
								}
								break;
							case enumMove.right:
								// cx < bw keeps cx + 1 inside the grid and cx < bw - 1 keeps cx +
								// 2 inside it.
								if (cx < bw && ((this._map[cx + 1, cy] == ' ' || this._map[cx + 1, cy] == '.') ||
									(_map[cx + 1, cy] == '$' || _map[cx + 1, cy] == '*') && (cx < bw - 1) && ((this._map[cx + 2, cy] == ' ' || this._map[cx + 2, cy] == '.'))))
								{
									if (cx < bw - 1 && (_map[cx + 1, cy] == '$' || _map[cx + 1, cy] == '*'))
									{
										if (_map[cx + 2, cy] == '.')
											_map[cx + 2, cy] = '*';
										else
											_map[cx + 2, cy] = '$';
										_transitionWithCube = true;
									}
									else
										_transitionWithCube = false;

									if ((_map[cx + 1, cy] == '.') || (_map[cx + 1, cy] == '*'))
										_map[cx + 1, cy] = '+';
									else
										_map[cx + 1, cy] = '@';
									if (avatarOnGoal)
										_map[cx, cy] = '.';
									else
										_map[cx, cy] = ' ';


									//last map
									if ((_lastMap[cx + 1, cy] == '*') || (_lastMap[cx + 1, cy] == '.'))
										_lastMap[cx + 1, cy] = '.';
									else
										_lastMap[cx + 1, cy] = ' ';
									if (avatarOnGoal)
										_lastMap[cx, cy] = '.';
									else
										_lastMap[cx, cy] = ' ';

									_transitionTime = TRANSITION_TIME - 1;
								}
								break;
							case enumMove.up:
								if (cy >= 1 && ((this._map[cx, cy - 1] == ' ' || this._map[cx, cy - 1] == '.') ||
									(_map[cx, cy - 1] == '$' || _map[cx, cy - 1] == '*') && (cy >= 2) && (this._map[cx, cy - 2] == ' ' || this._map[cx, cy - 2] == '.')))
								{
									if (cy >= 2 && (_map[cx, cy - 1] == '$' || _map[cx, cy - 1] == '*'))
									{
										if (_map[cx, cy - 2] == '.')
											_map[cx, cy - 2] = '*';
										else
											_map[cx, cy - 2] = '$';
										_transitionWithCube = true;

									}
									else
										_transitionWithCube = false;

									if ((_map[cx, cy - 1] == '.') || (_map[cx, cy - 1] == '*'))
										_map[cx, cy - 1] = '+';
									else
										_map[cx, cy - 1] = '@';
									if (avatarOnGoal)
										_map[cx, cy] = '.';
									else
										_map[cx, cy] = ' ';

									//last map
									if ((_lastMap[cx, cy - 1] == '*') || (_lastMap[cx, cy - 1] == '.'))
										_lastMap[cx, cy - 1] = '.';
									else
										_lastMap[cx, cy - 1] = ' ';
									if (avatarOnGoal)
										_lastMap[cx, cy] = '.';
									else
										_lastMap[cx, cy] = ' ';

									_transitionTime = TRANSITION_TIME - 1;
								}
								break;
							case enumMove.down:
								if (cy < bh && ((this._map[cx, cy + 1] == ' ' || this._map[cx, cy + 1] == '.') ||
									(_map[cx, cy + 1] == '$' || _map[cx, cy + 1] == '*') && (cy < bh - 1) && (this._map[cx, cy + 2] == ' ' || this._map[cx, cy + 2] == '.')))
								{
									if (cy < bh - 1 && (_map[cx, cy + 1] == '$' || _map[cx, cy + 1] == '*'))
									{
										if (_map[cx, cy + 2] == '.')
											_map[cx, cy + 2] = '*';
										else
											_map[cx, cy + 2] = '$';
										_transitionWithCube = true;

									}
									else
										_transitionWithCube = false;

									if ((_map[cx, cy + 1] == '.') || (_map[cx, cy + 1] == '*'))
										_map[cx, cy + 1] = '+';
									else
										_map[cx, cy + 1] = '@';

									if (avatarOnGoal)
										_map[cx, cy] = '.';
									else
										_map[cx, cy] = ' ';

									//last map
									if ((_lastMap[cx, cy + 1] == '*') || (_lastMap[cx, cy + 1] == '.'))
										_lastMap[cx, cy + 1] = '.';
									else
										_lastMap[cx, cy + 1] = ' ';
									if (avatarOnGoal)
										_lastMap[cx, cy] = '.';
									else
										_lastMap[cx, cy] = ' ';

									_transitionTime = TRANSITION_TIME - 1;
								}
								break;
							// With no direction held the avatar plays the standing animation.
							case enumMove.center:
								_mainAvatar.CurrentAnim = Avatar.AvatarAnimationEnum.Stand;
								break;
						}

						// Only a move that actually started adds to the step count; blocked moves
						// add nothing.
						if (_transitionTime > 0)
							_step++;

					}
					else
					{
						// While the counter runs the avatar plays the running animation; when it
						// reaches 0 the grid is checked for a win.
						_mainAvatar.CurrentAnim = Avatar.AvatarAnimationEnum.Run;
						_transitionTime--;
						if (_transitionTime <= 0)
						{
							// Win Level ?
							if (IsLevelComplete(this._map))
							{
								NextLevel();
								// Returning here skips the avatar update for this frame, since a
								// new level was just loaded.
								return;
							}
						}
					}
					_mainAvatar.Update(gameTime);
				}
			}
		}
		Vector3 _pos = new Vector3(0, 0, 0);
		/// <summary>
		/// Avatar column and row from the last search; they stay at the cell the avatar left, which
		/// Draw3D uses as the start of the slide.
		/// </summary>
		int cx = 0;
		int cy = 0;

		/// <summary>
		/// Draws only the finish or level-complete image while one of those is shown, otherwise the
		/// header with song number and step count.
		/// </summary>
		public void Draw2D(Microsoft.Xna.Framework.Graphics.SpriteBatch spriteBatch)
		{
			if (_completeLastLevel)
			{
				spriteBatch.Draw(_gameCompleteTexture, new Vector2(0, 0), Microsoft.Xna.Framework.Color.White);

			}
			else if (_goingNextLevel)
			{
				spriteBatch.Draw(_nextLevelTexture, new Vector2(0, 0), Microsoft.Xna.Framework.Color.White);
			}
			else
			{
				spriteBatch.Draw(_headerTexture, new Vector2(0, 0), Microsoft.Xna.Framework.Color.White);
				if (_currentMusic <= 13)
					XNAFont.DrawFontWithShadow("Arial23", "Song: " + _currentMusic, new Vector2(200, 110), Microsoft.Xna.Framework.Color.White, Microsoft.Xna.Framework.Color.Black, spriteBatch);
				else
					XNAFont.DrawFontWithShadow("Arial23", "Song: mute", new Vector2(200, 110), Microsoft.Xna.Framework.Color.White, Microsoft.Xna.Framework.Color.Black, spriteBatch);
				XNAFont.DrawFontWithShadow("Arial23", "Steps: " + _step, new Vector2(400, 110), Microsoft.Xna.Framework.Color.White, Microsoft.Xna.Framework.Color.Black, spriteBatch);

			}
		}

		/// <summary>
		/// Nothing is drawn while an overlay screen is shown; grid cells are centered on the world
		/// origin, e.g. a width of 10 puts column 0 at -5 and column 9 at 4.
		/// </summary>
		public void Draw3D(Microsoft.Xna.Framework.Matrix view, Microsoft.Xna.Framework.Matrix projection)
		{
			if (!_goingNextLevel && !_completeLastLevel)
			{
				float xOffset = _map.GetLength(0) / -2.0f;
				float yOffset = _map.GetLength(1) / -2.0f;

				if (_map != null)
				{
					char[,] drawnMap = null;
					// During a move _lastMap is drawn, so the avatar and pushed crate are not also
					// drawn at their end cells.
					if (_transitionTime <= 0) drawnMap = _map;
					else
						drawnMap = _lastMap;

					for (int y = 0; y < drawnMap.GetLength(1); y++)
					{
						for (int x = 0; x < drawnMap.GetLength(0); x++)
						{
							switch (drawnMap[x, y])
							{
								case '#':
									_wall.Position = new Vector3(x + xOffset, .5f, y + yOffset);
									_wall.Draw(view, projection);
									break;
								case '.':
									_target.Position = new Vector3(x + xOffset, .5f, y + yOffset);
									_target.Draw(view, projection);
									break;
								case '@':
									_mainAvatar.Position = new Vector3(x + xOffset, .5f, y + yOffset);
									_mainAvatar.Draw(view, projection);
									break;
								case '+':
									_mainAvatar.Position = new Vector3(x + xOffset, .5f, y + yOffset);
									_mainAvatar.Draw(view, projection);
									_target.Position = new Vector3(x + xOffset, .5f, y + yOffset);
									_target.Draw(view, projection);
									break;
								case '*':
									_target.Position = new Vector3(x + xOffset, .5f, y + yOffset);
									_target.Draw(view, projection);
									_cube.Position = new Vector3(x + xOffset, .5f, y + yOffset);
									_cube.Draw(view, projection);
									break;
								case '$':
									_cube.Position = new Vector3(x + xOffset, .5f, y + yOffset);
									_cube.Draw(view, projection);
									break;
								// These and any other characters, such as ' ', draw nothing.
								case ',':
									break;
								case '-':
									break;
							}
						}
					}


					// The avatar is placed between cells by the fraction done, e.g. with 10 frames
					// left the offset is 1 - 10/20 = 0.5, half a cell from cx, cy toward the
					// destination.
					if (_transitionTime > 0)
					{
						Vector2 mapPos = new Vector2(cx, cy);
						Vector2 cubePos = new Vector2(0, 0);
						float offset = 1.0f - ((float)_transitionTime / TRANSITION_TIME);

						switch (move)
						{
							case enumMove.down:
								mapPos.Y += offset;
								cubePos = mapPos;
								cubePos.Y += 1;
								// Each direction sets a fixed facing angle for the avatar.
								_mainAvatar.FaceAngle = 180;
								break;
							case enumMove.up:
								mapPos.Y -= offset;
								cubePos = mapPos;
								cubePos.Y -= 1;
								_mainAvatar.FaceAngle = 0;
								break;
							case enumMove.left:
								mapPos.X -= offset;
								cubePos = mapPos;
								cubePos.X -= 1;
								_mainAvatar.FaceAngle = 90;
								break;
							case enumMove.right:
								mapPos.X += offset;
								cubePos = mapPos;
								cubePos.X += 1;
								_mainAvatar.FaceAngle = 270;
								break;
						}

						_mainAvatar.Position = new Vector3(mapPos.X + xOffset, .5f, mapPos.Y + yOffset);
						_mainAvatar.Draw(view, projection);

						if (_transitionWithCube == true)
						{
							_cube.Position = new Vector3(cubePos.X + xOffset, .5f, cubePos.Y + yOffset);
							_cube.Draw(view, projection);
						}
					}
					// The ground model is drawn once with the identity world matrix after all
					// cells.
					_groundModel.Draw(Microsoft.Xna.Framework.Matrix.Identity, view, projection);
				}
			}
		}

		#endregion
	}

	/// <summary>
	/// Keeps the highest level reached in a static field and saves it as one Int32 in the
	/// application's isolated storage.
	/// </summary>
	public static class SaveGameClass
	{
		private const string SaveFileName = "CutePets_1_1.sav";

		static int _level = 0;

		/// <summary>
		/// The setter ignores values not above the current one, so the stored level only goes up
		/// through this property.
		/// </summary>
		public static int Level
		{
			get { return _level; }
			set { if (value > SaveGameClass._level)
					_level = value; }
		}

		/// <summary>
		/// Writes the four-byte value at the start of the file, creating it if needed; any
		/// exception is caught and ignored, so a failed save goes unreported.
		/// </summary>
		public static void SaveGame()
		{
			try
			{
				using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
				{
					using (IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream(SaveFileName, System.IO.FileMode.OpenOrCreate, isoStore))
					{
						BinaryWriter wr = new BinaryWriter(isoStream);
						wr.Write(SaveGameClass._level);
					}
				}
			}
			catch (System.Exception)
			{

			}

		}

		/// <summary>
		/// A missing file is created with the current value; otherwise the first Int32 is read
		/// straight into the field, bypassing the setter's increase-only check, and any exception
		/// leaves the field as it was.
		/// </summary>
		public static void OpenGame()
		{
			try
			{
				using (IsolatedStorageFile isoStore = IsolatedStorageFile.GetUserStoreForApplication())
				{
					if (isoStore.FileExists(SaveFileName) == false)
						SaveGame();
					else
					{
						using (IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream(SaveFileName, System.IO.FileMode.Open, isoStore))
						{
							BinaryReader br = new BinaryReader(isoStream);
							SaveGameClass._level = br.ReadInt32();
						}
					}
				}
			}
			catch (System.Exception)
			{
				
			}
		}

	}

    /// <summary>
    /// Every call draws from one Random instance created with the class.
    /// </summary>
    public static class Rnd
    {
        static System.Random _rnd = new System.Random();

        public static int GetInt(int min, int max)
        {
            // Rounds a uniform value in [0, max - min), so both ends can come up but at half the
            // odds of the inner values: with min 0 and max 2, 0 and 2 each come up about a quarter
            // of the time and 1 about half.
            return min + (int)(System.Math.Round((max - min) * _rnd.NextDouble()));
        }

        public static bool GetBinary()
        {
            // True when the draw is 0.5 or more, so about half the calls return true.
            if (_rnd.NextDouble() >= 0.5)
                return true;
            else
                return false;
        }

        public static double GetDouble()
        {
            return _rnd.NextDouble();
        }

        public static double GetDouble(double min, double max)
        {
            // Scales a value in [0, 1) to the range [min, max), e.g. min 2 and max 4 with a draw
            // of 0.25 gives 2.5.
            return min + ((max - min) * _rnd.NextDouble());
        }
    }
}
