/*
 * Runs the battle scene. Each Update advances battle time, lets every team's units attack, move,
 * teleport past the far line and reload, and spawns queued units into free lanes. It then resolves
 * pending attacks and ultimates, removes defeated units, advances animations, prunes finished
 * effects, and checks for victory or defeat. Units sit in per-team lists indexed by lane: index 0
 * is the frontier unit nearest the enemy, and later entries trail behind it, an order most methods
 * here rely on. LoadContent must run before Update or Draw, because it builds the root anchor and
 * the creators they use.
 */
using System;
using System.Collections.Generic;
using InfinityWarclicker.ScreenHelpers;
using InfinityWarclicker.Tools;
using InfinityWarclicker.GamePlay.Units;
using InfinityWarclicker.GamePlay.Graphics;
using InfinityWarclicker.GamePlay.Attacks;
using InfinityWarclicker.GamePlay.Managers;
using InfinityWarclicker.GamePlay.Ultimates;

using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using System.Linq;

namespace InfinityWarclicker.GamePlay.Scenes
{
    /// <summary>
    /// Team rosters come from GameCore.Teams and are shared with it. The lightning, plasmaxe and
    /// thermite effect lists belong to this scene alone.
    /// </summary>
    public class BattlefieldBasis
    {
        /// <summary>
        /// Minimum gap kept between neighbouring units in a lane. Rearguards close up to exactly
        /// this distance, and a lane accepts a new spawn only when its rear unit is farther than
        /// this from the spawn point.
        /// </summary>
        private const float DistanceBetweenUnits = 1.5f;
        private const float BattlefieldWidth = 52f;
        /// <summary>
        /// Spawn X before it is multiplied by a team's Direction. With Direction 1 a unit starts at
        /// -26; with Direction -1 it starts at +26. PerformUltimates also uses the enemy's spawn X
        /// as an eraser's finish line.
        /// </summary>
        private const float UnitStartOffset = -26f;
        private const float TopLaneOffset = -4f;
        private const float DistanceBetweenLanes = 1.1f;
        /// <summary>
        /// Compared with X * Direction, so the same threshold works for both sides. A frontier unit
        /// teleports once that product reaches 15.8.
        /// </summary>
        private const float TeleportLineOffset = 15.8f;
        /// <summary>
        /// Inactive units activate once X * Direction reaches -23, which is 3 units in from the -26
        /// spawn point.
        /// </summary>
        private const float ActivationLineOffset = -23f;

        private SpriteBatch _spriteBatch;
        private ScreenHelper _screenHelper;
        private EventSystem _eventSystem;
        private SceneNavigator _sceneNavigator;
        
        private Anchor _battlefieldRoot;
        private Decoration _background;
        private UnitCreator _unitCreator;
        private AttackCreator _attackCreator;
        private UltimateCreator _ultimateCreator;

        /// <summary>
        /// One Y coordinate per lane index, filled in the constructor and used for every spawn
        /// position.
        /// </summary>
        private float[] _ingameLineYPositions;
        /// <summary>
        /// Spawn X per team colour, already signed by that team's Direction.
        /// </summary>
        private Dictionary<TeamColor, float> _startPositionXOffset;

        private GameCore _gameCore;
        private Dictionary<TeamColor, Team> _teams;
        /// <summary>
        /// Lightning and thermite attacks have animators that PlayAnimations updates. Plasmaxe
        /// attacks are only performed and dropped, and are never destroyed here.
        /// </summary>
        private List<LightningAttack> _lightningAttacks;
        private List<PlasmaxeAttack> _plasmaxeAttacks;
        private List<ThermiteAttack> _thermiteAttacks;
        private Team _blueTeam;
        private Team _redTeam;

        /// <summary>
        /// Shared by Shuffle and RandomFillQueue to pick random lanes and items.
        /// </summary>
        private Random _random;

        /// <summary>
        /// Takes the teams from gameCore and subscribes to the event system, so later unit orders,
        /// ultimate requests, scale changes and state changes all route into this instance.
        /// </summary>
        public BattlefieldBasis(SpriteBatch spriteBatch, ScreenHelper screenHelper, EventSystem eventSystem, SceneNavigator sceneNavigator, GameCore gameCore)
        {
            this._spriteBatch = spriteBatch;
            this._screenHelper = screenHelper;
            this._eventSystem = eventSystem;
            this._sceneNavigator = sceneNavigator;

            // Lane Y values start at -4 and are 1.1 apart: lane 0 sits at -4 and lane 14 at -4 +
            // 1.1*14 = 11.4.
            this._ingameLineYPositions = new float[GameCore.WarLinesCount];
            for (int i = 0; i < GameCore.WarLinesCount; ++i)
            {
                this._ingameLineYPositions[i] = TopLaneOffset + DistanceBetweenLanes * i;
            }

            this._gameCore = gameCore;
            this._teams = this._gameCore.Teams;
            this._blueTeam = this._teams[TeamColor.Blue];
            this._redTeam = this._teams[TeamColor.Red];
            // Each colour's spawn X is derived from its own Direction, which places each team on
            // its own side of the field.
            this._startPositionXOffset = new Dictionary<TeamColor, float>();
            this._startPositionXOffset.Add(TeamColor.Blue, UnitStartOffset * this._blueTeam.Direction);
            this._startPositionXOffset.Add(TeamColor.Red, UnitStartOffset * this._redTeam.Direction);
            this._lightningAttacks = new List<LightningAttack>();
            this._plasmaxeAttacks = new List<PlasmaxeAttack>();
            this._thermiteAttacks = new List<ThermiteAttack>();

            // ScaleChanged and UltimateRequested use _battlefieldRoot and the creators, which
            // exist only after LoadContent has run.
            this._eventSystem.ScaleChanged += this.EventSystem_ScaleChanged;
            this._eventSystem.UltimateRequested += this.EventSystem_UltimateRequested;
            this._eventSystem.CreateUnitsConfirmed += this.EnqueueUnits;
            this._eventSystem.GameStateChanged += this.EventSystem_GameStateChanged;

            this._random = new Random();
        }

        public void LoadContent(ContentManager content)
        {
            // Parentless root at the origin. The background, units, thermite attacks and erasers
            // are all created with this anchor as their parent.
            this._battlefieldRoot = new Anchor(null, new Vector2(0, 0));

            Texture2D backgroundTexture = content.Load<Texture2D>(@"Sprites\Backgrounds\Background");
            // The origin is set to half the texture size, which centres the background on the root
            // anchor.
            this._background = new Decoration(backgroundTexture, this._battlefieldRoot, new Vector2(0f, 0f), new Vector2(backgroundTexture.Width/2f, backgroundTexture.Height/2f), 0.000001f);

            Dictionary<TeamColor, Texture2D> melterTextures = new Dictionary<TeamColor, Texture2D>();
            melterTextures.Add(TeamColor.Blue, content.Load<Texture2D>(@"Sprites\Units\BlueMelter"));
            melterTextures.Add(TeamColor.Red, content.Load<Texture2D>(@"Sprites\Units\RedMelter"));
            Dictionary<TeamColor, Texture2D> deviderTextures = new Dictionary<TeamColor, Texture2D>();
            deviderTextures.Add(TeamColor.Blue, content.Load<Texture2D>(@"Sprites\Units\BlueDevider"));
            deviderTextures.Add(TeamColor.Red, content.Load<Texture2D>(@"Sprites\Units\RedDevider"));
            Dictionary<TeamColor, Texture2D> dissolverTextures = new Dictionary<TeamColor, Texture2D>();
            dissolverTextures.Add(TeamColor.Blue, content.Load<Texture2D>(@"Sprites\Units\BlueDissolver"));
            dissolverTextures.Add(TeamColor.Red, content.Load<Texture2D>(@"Sprites\Units\RedDissolver"));
            // Each unit type gets one texture per team colour, so the creator can pick the sprite
            // from the team it is given.
            this._unitCreator = new UnitCreator(melterTextures, deviderTextures, dissolverTextures);

            Texture2D lightningLongTexture = content.Load<Texture2D>(@"Sprites\Attacks\LightningLong");
            Texture2D lightningShortTexture = content.Load<Texture2D>(@"Sprites\Attacks\LightningShort");
            Texture2D thermiteTexture = content.Load<Texture2D>(@"Sprites\Attacks\Thermite");
            this._attackCreator = new AttackCreator(lightningLongTexture, lightningShortTexture, thermiteTexture);

            Dictionary<TeamColor, Texture2D> eraserUltimateTextures = new Dictionary<TeamColor, Texture2D>();
            eraserUltimateTextures[TeamColor.Blue] = content.Load<Texture2D>(@"Sprites\Ultimates\BlueEraser");
            eraserUltimateTextures[TeamColor.Red] = content.Load<Texture2D>(@"Sprites\Ultimates\RedEraser");
            this._ultimateCreator = new UltimateCreator(eraserUltimateTextures);

            // Computes screen positions once the anchor tree exists, so the first Draw uses the
            // current scale.
            this.UpdateBounds();
        }

        /// <summary>
        /// A scale change moves the root anchor's screen position, so the battlefield follows the
        /// new scale.
        /// </summary>
        private void EventSystem_ScaleChanged()
        {
            UpdateBounds();
        }

        private void UpdateBounds()
        {
            this._battlefieldRoot.UpdateScreenXYPosition(_screenHelper);
        }

        /// <summary>
        /// The eraser is built before the team decides whether it may be used. Only when
        /// TryUseEraser accepts it are its animation started, its screen position set and the start
        /// event raised. A refused eraser is not kept anywhere here.
        /// </summary>
        private void EventSystem_UltimateRequested(TeamColor teamColor)
        {
            Team team = this._teams[teamColor];
            Team enemy = this._teams[team.EnemyColor];
            EraserUltimate ultimate = this._ultimateCreator.CreateEraser(team, enemy, this._battlefieldRoot);
            if (team.TryUseEraser(ultimate))
            {
                ultimate.Animator.Start();
                ultimate.UpdateScreenXYPosition(this._screenHelper);
                this._eventSystem.RaiseEraserStart(teamColor);
            }
        }

        /// <summary>
        /// In-place Fisher-Yates shuffle. Next(n--) draws k from 0 to n-1 before n is decremented,
        /// then swaps list[n] with list[k]. Example with 3 items: first k is in 0..2 and is swapped
        /// with index 2, then k is in 0..1 and is swapped with index 1. Lists of 0 or 1 items are
        /// left unchanged.
        /// </summary>
        private void Shuffle(List<int> list)
        {
            int n = list.Count;
            while (n > 1)
            {
                int k = this._random.Next(n--);
                int value = list[n];
                list[n] = list[k];
                list[k] = value;
            }
        }

        /// <summary>
        /// Empties the queue, then moves items out of sortedList in random order. The caller's list
        /// ends up empty.
        /// </summary>
        private void RandomFillQueue(ref Queue<int> queue, List<int> sortedList)
        {
            queue.Clear();
            while (sortedList.Count > 0)
            {
                int place = this._random.Next(0, sortedList.Count);
                queue.Enqueue(sortedList[place]);
                sortedList.RemoveAt(place);
            }
        }

        /// <summary>
        /// The comparison is strict: two points exactly distanceLimit apart do not count as far
        /// away.
        /// </summary>
        private bool IsFarAway(Vector2 one, Vector2 another, float distanceLimit)
        {
            return Vector2.Distance(one, another) > distanceLimit;
        }

        /// <summary>
        /// Adds unitName unitsAmount times, so zero or a negative amount adds nothing. Names are
        /// not checked here; CreateUnits later dequeues an unknown name without creating a unit.
        /// </summary>
        private void EnqueueUnits(TeamColor color, string unitName, int unitsAmount)
        {
            for (int i = 0; i < unitsAmount; ++i)
            {
                this._teams[color].UnitsQueue.Enqueue(unitName);
            }
        }

        /// <summary>
        /// Spawns queued units at the team's spawn X, at most one per lane for each refill of the
        /// lane list. A lane counts as available when it is empty, or when its rear unit (the last
        /// entry) is more than DistanceBetweenUnits from the spawn point.
        /// </summary>
        private void CreateUnits(Team team)
        {
            if (team.UnitsQueue.Count == 0)
            {
                return;
            }

            Vector2 creatingPosition;
            // This is the team's own list, not a copy. Lanes popped below stay removed across
            // frames until the list runs empty.
            List<int> createLines = team.FreeCreatingLines;
            var availableCreatingLines = new HashSet<int>();
            for (int line = 0; line < GameCore.WarLinesCount; ++line)
            {
                if (team.InlineUnits[line].Count > 0)
                {
                    creatingPosition = new Vector2(this._startPositionXOffset[team.OwnColor], this._ingameLineYPositions[line]);
                    Unit rear = team.InlineUnits[line][team.InlineUnits[line].Count - 1];
                    if(this.IsFarAway(creatingPosition, rear.IngamePosition, DistanceBetweenUnits))
                    {
                        availableCreatingLines.Add(line);
                    }
                }
                else
                {
                    availableCreatingLines.Add(line);
                }
            }

            // The availability set is consulted only when the list is refilled. Lanes left over
            // from an earlier refill are used as they are, and a new shuffled batch is drawn only
            // once every earlier lane has been taken.
            if (team.FreeCreatingLines.Count == 0)
            {
                for (int line = 0; line < GameCore.WarLinesCount; ++line)
                {
                    if (availableCreatingLines.Contains(line))
                    {
                        createLines.Add(line);
                    }
                }
                // Shuffling first and then popping from the end spreads spawns across lanes in
                // random order.
                Shuffle(createLines);
            }

            // Stops when lanes or queued units run out. For example, with 4 free lanes and 6 units
            // queued, 4 units spawn now and 2 wait for the next refill.
            while (createLines.Count > 0 && team.UnitsQueue.Count > 0)
            {
                int createLine = createLines[createLines.Count - 1];
                createLines.RemoveAt(createLines.Count - 1);
                string unitName = team.UnitsQueue.Dequeue();
                creatingPosition = new Vector2(this._startPositionXOffset[team.OwnColor], this._ingameLineYPositions[createLine]);
                Unit unit = null;
                // Matched by exact string. Any other name has already been dequeued and produces
                // no unit.
                if (unitName == "Melter")
                {
                    unit = this._unitCreator.CreateMelter(team, this._battlefieldRoot, creatingPosition);
                }
                else if (unitName == "Devider")
                {
                    unit = this._unitCreator.CreateDevider(team, this._battlefieldRoot, creatingPosition);
                }
                else if (unitName == "Dissolver")
                {
                    unit = this._unitCreator.CreateDissolver(team, this._battlefieldRoot, creatingPosition);
                }

                if (unit != null)
                {
                    // The unit is put into Move state and given its screen position before it
                    // joins the end of the lane as the new rear unit.
                    unit.Animator.ChangeState(UnitState.Move);
                    unit.UpdateScreenXYPosition(_screenHelper);
                    team.InlineUnits[createLine].Add(unit);
                    team.IncreaseTotalUnitsMobilized();
                }
            }
        }

        /// <summary>
        /// Everything reachable from the root anchor is drawn in one call through the screen
        /// helper.
        /// </summary>
        public void Draw(GameTime gameTime)
        {
            this._screenHelper.DrawIngameElements(this._spriteBatch, this._battlefieldRoot);
        }

        /// <summary>
        /// On entering PreparingToBattle, any running ultimates end and all live effects are
        /// removed, so nothing carries into the next battle.
        /// </summary>
        private void EventSystem_GameStateChanged()
        {
            if (this._gameCore.State == GameState.PreparingToBattle)
            {
                FinishUltimates();
                ClearAllLists();
            }
        }

        /// <summary>
        /// Both teams finish their ultimates, and a finished event is raised for both colours even
        /// if no eraser was running.
        /// </summary>
        private void FinishUltimates()
        {
            this._teams[this._gameCore.AllyColor].FinishUltimates();
            this._teams[this._gameCore.EnemyColor].FinishUltimates();
            this._eventSystem.RaiseEraserFinished(this._gameCore.AllyColor);
            this._eventSystem.RaiseEraserFinished(this._gameCore.EnemyColor);
        }

        /// <summary>
        /// The enemy is checked first, so if both refineries drop to zero in the same frame the
        /// result is victory.
        /// </summary>
        private bool TryEndGame()
        {
            if(this._teams[this._gameCore.EnemyColor].RefineryProtection <= 0)
            {
                FinishUltimates();
                this._sceneNavigator.Navigate(SceneNavigator.Victory);
                return true;
            }
            if(this._teams[this._gameCore.AllyColor].RefineryProtection <= 0)
            {
                FinishUltimates();
                this._sceneNavigator.Navigate(SceneNavigator.Defeat);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lightning and thermite effects are destroyed back to front before the lists are cleared.
        /// Plasmaxe attacks are only cleared.
        /// </summary>
        private void ClearAllLists()
        {
            for (int i = this._lightningAttacks.Count - 1; i >=0; --i)
            {
                this._lightningAttacks[i].Destroy();
            }
            this._lightningAttacks.Clear();
            for (int i = this._thermiteAttacks.Count - 1; i >= 0; --i)
            {
                this._thermiteAttacks[i].Destroy();
            }
            this._thermiteAttacks.Clear();
            this._plasmaxeAttacks.Clear();
        }

        /// <summary>
        /// Per frame: unit actions and spawns per team, then attacks, then ultimates, then
        /// eliminations and late teleports, then animations, cleanup and the end check. The order
        /// matters, because eliminations and cleanup act on damage dealt earlier in the same frame.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            // BattleTime is shared with GameCore and is advanced here before the millisecond delta
            // is taken from it.
            this._gameCore.BattleTime += gameTime.ElapsedGameTime;
            float deltaTimeInSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Whole milliseconds of battle time passed in this frame, taken as the difference of
            // the totals so that a 16.67 ms frame's fraction carries into the next frame and a
            // frame of a second or more keeps its whole seconds.
            int deltaTimeInMilliseconds = (int)this._gameCore.BattleTime.TotalMilliseconds - (int)(this._gameCore.BattleTime - gameTime.ElapsedGameTime).TotalMilliseconds;

            // Teams are handled one after another, so the first team's units have already moved
            // when the second team looks for targets.
            foreach (Team team in this._teams.Values)
            {
                Team enemyTeam = this._teams[team.EnemyColor];
                // Bonus timers run down by the same whole-millisecond delta used for reloads and
                // ultimate charging.
                team.SpendBonusesTime(deltaTimeInMilliseconds);
                for (int line = 0; line < GameCore.WarLinesCount; ++line)
                {
                    for (int i = 0; i < team.InlineUnits[line].Count; ++i)
                    {
                        Unit currentUnit = team.InlineUnits[line][i];
                        // Called for every unit, but it returns at once unless the unit is a
                        // Dissolver. Dissolvers can therefore attack from any place in the lane.
                        this.AttackFromAnywhere(team, currentUnit, line, i, enemyTeam);
                        if (i == 0) //frontier unit
                        {
                            // A unit that teleports has left the lane, so it neither attacks nor
                            // moves, which would replace its Teleport state.
                            if (this.TryTeleportUnit(team, currentUnit, line))
                            {
                                continue;
                            }
                            // Dissolvers return immediately here, because their attacks go through
                            // AttackFromAnywhere.
                            this.AttackFromFrontier(team, currentUnit, line, enemyTeam);
                            // The step is signed by Direction here. MoveRearguard instead receives
                            // the unsigned step and the direction separately.
                            this.MoveFrontierUnit(currentUnit, currentUnit.Speed * deltaTimeInSeconds * team.Direction);
                        }
                        else // rearguard unit
                        {
                            // Each rearguard follows the unit directly ahead of it, which has
                            // already moved this frame because indices are visited in increasing
                            // order.
                            this.MoveRearguard(currentUnit, currentUnit.Speed * deltaTimeInSeconds, team.Direction, team.InlineUnits[line][i - 1]);
                        }

                        if (currentUnit.IsInactive && ActivationLineOffset <= currentUnit.IngamePosition.X * team.Direction)
                        {
                            currentUnit.Activate();
                        }

                        // Reload runs whether or not the unit attacked this frame.
                        this.ReloadWeapons(currentUnit, deltaTimeInMilliseconds);
                    }
                }
                // Spawning comes after the lane walk, so new units first attack or move on the
                // next Update.
                this.CreateUnits(team);
            }

            this.PerformAttacks(deltaTimeInSeconds, deltaTimeInMilliseconds);
            this.PerformUltimates(deltaTimeInSeconds, deltaTimeInMilliseconds);

            foreach (Team team in this._teams.Values)
            {
                for (int line = 0; line < GameCore.WarLinesCount; ++line)
                {
                    // Goes backwards because TryEliminateUnit removes at index i. That way the
                    // units not yet visited keep their indices.
                    for (int i = team.InlineUnits[line].Count - 1; i >= 0; --i)
                    {
                        Unit currentUnit = team.InlineUnits[line][i];
                        // A unit eliminated here counts toward the opposing team's tally.
                        if (this.TryEliminateUnit(team, currentUnit, line, i))
                        {
                            this._teams[team.EnemyColor].IncreaseUnitsEliminated();
                        }
                        else if (i == 0)
                        {
                            // Catches a frontier unit that crossed the teleport line during this
                            // frame's move; the first check runs before the move.
                            this.TryTeleportUnit(team, currentUnit, line);
                        }
                    }
                }
            }

            this.PlayAnimations(gameTime);
            // Cleanup follows the animation update, so anything whose animation finished this
            // frame is removed now.
            this.CleanLists();

            // After navigating to the result scene, the remaining effects are destroyed.
            if (this.TryEndGame())
            {
                this.ClearAllLists();
            }
        }

        /// <summary>
        /// Always removes index 0, so the unit must be the lane's frontier; both callers pass it.
        /// The Teleport state check keeps a unit from being handled twice. CleanLists later
        /// destroys the unit once its animation ends and raises a conquer request for the enemy
        /// colour.
        /// </summary>
        private bool TryTeleportUnit(Team team, Unit unit, int line)
        {
            bool result = TeleportLineOffset <= unit.IngamePosition.X * team.Direction && unit.Animator.State != UnitState.Teleport;
            if (result)
            {
                unit.Animator.ChangeState(UnitState.Teleport);
                team.InlineUnits[line].RemoveAt(0);
                team.TeleportingUnits[line].Add(unit);
                this._eventSystem.RaiseSoundEffectRequest(SoundManager.TeleportationEffect);
            }
            return result;
        }

        /// <summary>
        /// The Eliminate state check makes this run once per unit. place must be the unit's current
        /// index, which holds because Update walks each lane backwards.
        /// </summary>
        private bool TryEliminateUnit(Team team, Unit unit, int line, int place)
        {
            bool result = unit.Defence <= 0 && unit.Animator.State != UnitState.Eliminate;
            if (result)
            {
                unit.Animator.ChangeState(UnitState.Eliminate);
                team.InlineUnits[line].RemoveAt(place);
                team.EliminatingUnits[line].Add(unit);
                this._eventSystem.RaiseSoundEffectRequest(SoundManager.MeltingEffect);
            }
            return result;
        }

        private void ReloadWeapons(Unit unit, int deltaTime)
        {
            unit.Reload(deltaTime);
        }

        /// <summary>
        /// Frontier attack for non-Dissolvers. It checks only the front enemy of each lane within
        /// AttackSpread and picks the one whose chest is nearest the attack origin, within
        /// AttackRange and not inactive. When distances tie, the later lane wins because the
        /// comparison is &lt;=.
        /// </summary>
        private void AttackFromFrontier(Team attackerTeam, Unit attacker, int line, Team enemyTeam)
        {
            if (attacker.IsInactive)
            {
                return;
            }

            if (attacker is Dissolver)
            {
                return;
            }

            // An attack animation that is still playing is not interrupted and does not start
            // another attack.
            if (attacker.Animator.State == UnitState.Attack && attacker.Animator.CurrentAnimation.IsPlaying)
            {
                return;
            }

            Unit nearestUnit = null;
            int nearestLine = -1;
            float distance = attacker.AttackRange;
            float startX = attacker.IngamePosition.X;
            for (int currentLine = line - attacker.AttackSpread; currentLine <= line + attacker.AttackSpread; ++currentLine)
            {
                if (0 <= currentLine && currentLine < GameCore.WarLinesCount && enemyTeam.InlineUnits[currentLine].Count > 0)
                {
                    float posX = enemyTeam.InlineUnits[currentLine][0].IngamePosition.X;
                    // Enemies short of startX + StopAttackRange * Direction are skipped. Example
                    // with Direction 1, startX 0 and StopAttackRange 2: an enemy at X 1 gives
                    // CompareTo -1, which is below 0, so it is skipped; an enemy at X 3 gives 1,
                    // so it is kept.
                    if (!(posX.CompareTo(startX + attacker.StopAttackRange * attackerTeam.Direction) * attackerTeam.Direction < 0))
                    {
                        float newDistance = Vector2.Distance(attacker.AttackOrigin.IngamePosition, enemyTeam.InlineUnits[currentLine][0].Chest.IngamePosition);
                        if (newDistance <= distance && !enemyTeam.InlineUnits[currentLine][0].IsInactive)
                        {
                            distance = newDistance;
                            nearestUnit = enemyTeam.InlineUnits[currentLine][0];
                            nearestLine = currentLine;
                        }
                    }
                }
            }

            // With no valid target the unit leaves the fight, which lets MoveFrontierUnit move it
            // again.
            if (nearestUnit == null)
            {
                attacker.StopFight();
                return;
            }
            
            // While reloading, the unit keeps its current fight state and no new attack starts.
            if (attacker.CanAttack)
            {
                attacker.Animator.ChangeState(UnitState.Attack);
                attacker.BeginAttack();
                if (attacker is Melter)
                {
                    // The lightning starts from the unit's attack origin with its Attack value.
                    // PerformLightningAttack may chain it to units behind the target.
                    LightningAttack attack = this._attackCreator.CreateLightning(attacker.AttackOrigin, attacker.Attack, nearestUnit, nearestLine);
                    attack.UpdateScreenXYPosition(this._screenHelper);
                    attack.Animator.Start();
                    this._lightningAttacks.Add(attack);
                    this._eventSystem.RaiseSoundEffectRequest(SoundManager.LightningEffect);
                }
                else if(attacker is Devider)
                {
                    // A plasmaxe attack has no screen position or animation. It is timed in
                    // PerformPlasmaxeAttack and dropped in CleanLists.
                    PlasmaxeAttack attack = this._attackCreator.CreatePlasmaxeAttack((Devider)attacker, nearestUnit, nearestLine);
                    this._plasmaxeAttacks.Add(attack);
                    this._eventSystem.RaiseSoundEffectRequest(SoundManager.PlasmaxeEffect);
                }
            }
        }

        /// <summary>
        /// Dissolver attack from any place in the lane. It scans every enemy unit in lanes within
        /// AttackSpread and keeps the nearest valid one across all of them. A frontier Dissolver
        /// with nothing valid in range can still hold position, as long as the enemy front in its
        /// own lane is within AttackRange.
        /// </summary>
        private void AttackFromAnywhere(Team attackerTeam, Unit attacker, int line, int attackerPlace, Team enemyTeam)
        {
            if (attacker.IsInactive)
            {
                return;
            }

            if (!(attacker is Dissolver))
            {
                return;
            }

            if (attacker.Animator.State == UnitState.Attack && attacker.Animator.CurrentAnimation.IsPlaying)
            {
                return;
            }

            Unit nearestUnit = null;
            float distance = attacker.AttackRange;
            float startX = attacker.IngamePosition.X;

            for (int currentLine = line - attacker.AttackSpread; currentLine <= line + attacker.AttackSpread; ++currentLine)
            {
                if (0 <= currentLine && currentLine < GameCore.WarLinesCount)
                {
                    bool hasTarget = false;
                    for (int i = 0; i < enemyTeam.InlineUnits[currentLine].Count; i++)
                    {
                        float posX = enemyTeam.InlineUnits[currentLine][i].IngamePosition.X;
                        if (!(posX.CompareTo(startX + attacker.StopAttackRange * attackerTeam.Direction) * attackerTeam.Direction < 0))
                        {
                            float newDistance = Vector2.Distance(attacker.AttackOrigin.IngamePosition, enemyTeam.InlineUnits[currentLine][i].Chest.IngamePosition);
                            // hasTarget is reset for each lane. Once a lane has yielded a target,
                            // the scan stops at the first later unit beyond AttackRange, because
                            // units further back in that lane are taken as farther away.
                            if (hasTarget && attacker.AttackRange < newDistance)
                            {
                                break;
                            }
                            if (newDistance <= distance && !enemyTeam.InlineUnits[currentLine][i].IsInactive)
                            {
                                distance = newDistance;
                                nearestUnit = enemyTeam.InlineUnits[currentLine][i];
                                hasTarget = true;
                            }
                        }
                    }
                }
            }

            // No target found. Rearguards and units facing an empty lane stop fighting. A frontier
            // unit whose own lane's front enemy is within AttackRange, though excluded as too
            // close or inactive, stays in the Attack state.
            if (nearestUnit == null)
            {
                if (enemyTeam.InlineUnits[line].Count == 0)
                {
                    attacker.StopFight();
                    return;
                }
                if (attackerPlace != 0)
                {
                    attacker.StopFight();
                    return;
                }
                
                float currentDistance = Vector2.Distance(attacker.AttackOrigin.IngamePosition, enemyTeam.InlineUnits[line][0].Chest.IngamePosition);
                if (attacker.AttackRange <= currentDistance)
                {
                    //no targets within range
                    attacker.StopFight();
                    return;
                }
                if (attacker.Animator.State != UnitState.Attack)
                {
                    attacker.Animator.ChangeState(UnitState.Attack);
                }
                attacker.ContinueFight();
                return;
            }

            // During reload, a rearguard Dissolver stops fighting, while a frontier one stays in
            // Attack and continues the fight.
            if (!attacker.CanAttack)
            {
                if (attackerPlace != 0)
                {
                    attacker.StopFight();
                    return;
                }
                if (attacker.Animator.State != UnitState.Attack)
                {
                    attacker.Animator.ChangeState(UnitState.Attack);
                }
                attacker.ContinueFight();
                return;
            }
            attacker.Animator.ChangeState(UnitState.Attack);
            attacker.BeginAttack();
            // The thermite projectile hangs from the root anchor, not from the unit, so it is
            // positioned on screen before its animation starts.
            ThermiteAttack thermiteAttack = this._attackCreator.CreateThermiteAttack(this._battlefieldRoot, (Dissolver)attacker, nearestUnit, line);
            thermiteAttack.UpdateScreenXYPosition(this._screenHelper);
            thermiteAttack.Animator.Start();
            this._thermiteAttacks.Add(thermiteAttack);
            this._eventSystem.RaiseSoundEffectRequest(SoundManager.ThermiteLaunchEffect);
        }

        /// <summary>
        /// Count is read on every pass, so lightning chains appended during the first loop are
        /// visited too. They are already performed and return at once.
        /// </summary>
        private void PerformAttacks(float deltaTimeInSeconds, int deltaTimeInMilliseconds)
        {
            for (int i = 0; i < this._lightningAttacks.Count; ++i)
            {
                this.PerformLightningAttack(this._lightningAttacks[i]);
            }
            for (int i = 0; i < this._plasmaxeAttacks.Count; ++i)
            {
                this.PerformPlasmaxeAttack(this._plasmaxeAttacks[i], deltaTimeInMilliseconds);
            }
            for (int i = 0; i < this._thermiteAttacks.Count; ++i)
            {
                this.PerformThermiteAttack(this._thermiteAttacks[i], deltaTimeInSeconds);
            }
        }

        /// <summary>
        /// Strikes once, when TryPerform first succeeds. DealDamage returns the damage left over.
        /// If some remains and the next unit behind the target in the same lane is within
        /// ChainRange on X, a new lightning starts from the target's chest with that leftover and
        /// is performed immediately. The chain ends at a gap, at the lane's last unit, or when no
        /// damage is left.
        /// </summary>
        private void PerformLightningAttack(LightningAttack attack)
        {
            if (attack.IsPerformed)
            {
                return;
            }

            if (!attack.TryPerform())
            {
                return;
            }

            int resultDamage = attack.DealDamage();
            
            if (resultDamage <= 0)
            {
                return;
            }

            Unit target = attack.Target;
            List<Unit> teamline = target.Owner.InlineUnits[attack.AttackLine];
            int targetPlace = teamline.IndexOf(target);
            if (targetPlace + 1 < teamline.Count)
            {
                Unit nextUnit = teamline[targetPlace + 1];
                if (Math.Abs(target.IngamePosition.X - nextUnit.IngamePosition.X) > LightningAttack.ChainRange)
                {
                    return;
                }
                LightningAttack nextAttack = this._attackCreator.CreateLightning(target.Chest, resultDamage, nextUnit, attack.AttackLine);
                nextAttack.UpdateScreenXYPosition(this._screenHelper);
                nextAttack.Animator.Start();
                this._lightningAttacks.Add(nextAttack);
                this.PerformLightningAttack(nextAttack);
            }
        }

        /// <summary>
        /// The plasmaxe timer advances by elapsed milliseconds, and damage is dealt once, on the
        /// call where TryPerform returns true.
        /// </summary>
        private void PerformPlasmaxeAttack(PlasmaxeAttack attack, int deltaTime)
        {
            if (attack.IsPerformed)
            {
                return;
            }
            if(attack.TryPerform(deltaTime))
            {
                attack.DealDamage();
            }
        }

        /// <summary>
        /// TryPerform advances the flight by elapsed seconds. On detonation, enemy units in lanes
        /// within BlowLinesSpread of the attack line that lie within BlowRadius of the blast are
        /// collected. In each lane, the scan stops at the first unit at or beyond the radius after
        /// a hit, and a unit exactly at BlowRadius is both hit and stops the scan. The blast sound
        /// plays even when the target list is empty.
        /// </summary>
        private void PerformThermiteAttack(ThermiteAttack attack, float deltaTime)
        {
            if (attack.IsPerformed)
            {
                return;
            }

            if(attack.TryPerform(deltaTime, this._screenHelper))
            {
                List<Unit> targets = new List<Unit>();
                Team team = this._teams[attack.EnemyColor];
                for (int currentLine = attack.AttackLine - ThermiteAttack.BlowLinesSpread; currentLine <= attack.AttackLine + ThermiteAttack.BlowLinesSpread; ++currentLine)
                {
                    if (0 <= currentLine && currentLine < GameCore.WarLinesCount)
                    {
                        bool hasTarget = false;
                        for (int i = 0; i < team.InlineUnits[currentLine].Count; ++i)
                        {
                            float distance = Vector2.Distance(attack.IngamePosition, team.InlineUnits[currentLine][i].IngamePosition);
                            if(distance <= ThermiteAttack.BlowRadius)
                            {
                                targets.Add(team.InlineUnits[currentLine][i]);
                                hasTarget = true;
                            }
                            if(hasTarget && ThermiteAttack.BlowRadius <= distance)
                            {
                                break;
                            }
                        }
                    }
                }
                this._eventSystem.RaiseSoundEffectRequest(SoundManager.ThermiteBlastEffect);
                attack.DealDamage(targets);
            }
        }

        /// <summary>
        /// Charges ultimates by elapsed milliseconds and then moves each eraser along its lane by
        /// Speed * seconds * Direction. Each frame it kills the enemy's front unit once the eraser
        /// has reached or passed it in the team's direction. An eraser finishes at the enemy spawn
        /// X. Example: with the enemy's Direction -1, that X is 26, so a Direction 1 eraser
        /// finishes when it reaches X 26.
        /// </summary>
        private void PerformUltimates(float deltaTimeInSeconds, int deltaTimeInMilliseconds)
        {
            foreach (Team team in this._teams.Values)
            {
                team.ChargeUltimates(deltaTimeInMilliseconds);

                Team enemyTeam = this._teams[team.EnemyColor];
                // ToList iterates over a copy, because FinishEraserUltimate may change Erasers
                // inside the loop.
                foreach (EraserUltimate eraser in team.Erasers.Values.ToList())
                {
                    float step = (eraser.Speed * deltaTimeInSeconds) * team.Direction;
                    eraser.ShiftByX(step, this._screenHelper);
                    if(enemyTeam.InlineUnits[eraser.Line].Count > 0 && enemyTeam.InlineUnits[eraser.Line][0].IngamePosition.X * team.Direction <= eraser.IngamePosition.X * team.Direction)
                    {
                        enemyTeam.InlineUnits[eraser.Line][0].Kill();
                    }
                    if (this._startPositionXOffset[enemyTeam.OwnColor] * team.Direction <= eraser.IngamePosition.X * team.Direction)
                    {
                        team.FinishEraserUltimate(eraser);
                        this._eventSystem.RaiseEraserFinished(team.OwnColor);
                    }
                }
            }
        }

        /// <summary>
        /// Advances animations and sets draw layers. Example for a live unit in lane 3, place 2,
        /// Direction 1: 0.2 + 0.03 - 0.00002 + 0.000001 = 0.229981. Higher lanes therefore get
        /// higher layers, units further back get slightly lower ones, and the Direction term
        /// separates the two teams. Eliminating units share 0.2 minus a per-place step. Teleporting
        /// units sit 0.001 above live units of their lane.
        /// </summary>
        private void PlayAnimations(GameTime gameTime)
        {
            foreach (Team team in this._teams.Values)
            {
                for(int line = 0; line < GameCore.WarLinesCount; ++line)
                {
                    for (int place = 0; place < team.InlineUnits[line].Count; ++place)
                    {
                        team.InlineUnits[line][place].Animator.Update(gameTime);
                        team.InlineUnits[line][place].Layer = 0.2f + (0.01f * line) - (0.00001f * place) + (0.000001f * team.Direction);
                    }
                    for (int place = team.EliminatingUnits[line].Count - 1; place >= 0; --place)
                    {
                        team.EliminatingUnits[line][place].Animator.Update(gameTime);
                        team.EliminatingUnits[line][place].Layer = 0.2f - (0.00001f * (place));
                    }
                    for (int place = team.TeleportingUnits[line].Count - 1; place >= 0; --place)
                    {
                        team.TeleportingUnits[line][place].Animator.Update(gameTime);
                        team.TeleportingUnits[line][place].Layer = 0.201f + (0.01f * line) + (0.00001f * place) + (0.0000001f);
                    }
                }

                foreach (EraserUltimate eraser in team.Erasers.Values)
                {
                    eraser.Animator.Update(gameTime);
                }
            }
            // Only lightning and thermite have animators. Plasmaxe attacks are skipped.
            for (int i = this._lightningAttacks.Count - 1; i >= 0; --i)
            {
                this._lightningAttacks[i].Animator.Update(gameTime);
            }
            for (int i = this._thermiteAttacks.Count - 1; i >= 0; --i)
            {
                this._thermiteAttacks[i].Animator.Update(gameTime);
            }
        }

        /// <summary>
        /// Destroys and removes eliminating and teleporting units, lightning and thermite effects
        /// once their current animation has stopped playing. Each finished teleport raises a
        /// conquer request for the teleported unit's enemy colour. A plasmaxe attack is dropped as
        /// soon as its source or target is being eliminated.
        /// </summary>
        private void CleanLists()
        {
            foreach (Team team in this._teams.Values)
            {
                for (int line = 0; line < GameCore.WarLinesCount; ++line)
                {
                    for (int i = team.EliminatingUnits[line].Count - 1; i >= 0; --i)
                    {
                        if (!team.EliminatingUnits[line][i].Animator.CurrentAnimation.IsPlaying)
                        {
                            team.EliminatingUnits[line][i].Destroy();
                            team.EliminatingUnits[line].RemoveAt(i);
                        }
                    }
                    for (int i = team.TeleportingUnits[line].Count - 1; i >= 0; --i)
                    {
                        if (!team.TeleportingUnits[line][i].Animator.CurrentAnimation.IsPlaying)
                        {
                            team.TeleportingUnits[line][i].Destroy();
                            team.TeleportingUnits[line].RemoveAt(i);
                            this._eventSystem.RaiseConquerRequested(team.EnemyColor);
                        }
                    }
                }
            }
            for (int i = this._lightningAttacks.Count - 1; i >= 0; --i)
            {
                if (!this._lightningAttacks[i].Animator.CurrentAnimation.IsPlaying)
                {
                    this._lightningAttacks[i].Destroy();
                    this._lightningAttacks.RemoveAt(i);
                }
            }
            for (int i = this._plasmaxeAttacks.Count - 1; i >= 0; --i)
            {
                if (this._plasmaxeAttacks[i].Source.Animator.State == UnitState.Eliminate || this._plasmaxeAttacks[i].Target.Animator.State == UnitState.Eliminate)
                {
                    this._plasmaxeAttacks.RemoveAt(i);
                }
            }
            for (int i = this._thermiteAttacks.Count - 1; i >= 0; i--)
            {
                if (!this._thermiteAttacks[i].Animator.CurrentAnimation.IsPlaying)
                {
                    this._thermiteAttacks[i].Destroy();
                    this._thermiteAttacks.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// The step is already signed. A unit still in a fight stays in place, and one that was not
        /// moving is switched back to Move first.
        /// </summary>
        private void MoveFrontierUnit(Unit unit, float ingameStep)
        {

            if (unit.IsInFight)
            {
                return;
            }

            if (unit.Animator.State != UnitState.Move)
            {
                unit.Animator.ChangeState(UnitState.Move);
            }
            this.Move(unit, ingameStep);
        }

        /// <summary>
        /// The step is unsigned and direction is applied only when moving. A unit that is not
        /// moving switches to Move only if one more step would leave at least DistanceBetweenUnits,
        /// and it does not move in that frame. A moving unit takes the full step when the gap stays
        /// above the minimum; otherwise it closes to exactly the minimum and idles. Example: gap
        /// 1.8 and step 0.5 give 1.3, which is below 1.5, so it moves 0.3 and stops.
        /// </summary>
        private void MoveRearguard(Unit unit, float ingameStep, float direction, Unit onwardUnit)
        {
            if (unit.IsInFight)
            {
                return;
            }

            float gap = Vector2.Distance(unit.IngamePosition, onwardUnit.IngamePosition);

            if (unit.Animator.State != UnitState.Move)
            {
                if (gap - ingameStep < DistanceBetweenUnits)
                {
                    return;
                }
                unit.Animator.ChangeState(UnitState.Move);
                return;
            }

            if (gap - ingameStep > DistanceBetweenUnits)
            {
                this.Move(unit, ingameStep * direction);
                return;
            }

            ingameStep = gap - DistanceBetweenUnits;
            this.Move(unit, ingameStep * direction);
            unit.Animator.ChangeState(UnitState.Idle);
        }
        
        /// <summary>
        /// Shifting through the screen helper updates the screen position together with the in-game
        /// X.
        /// </summary>
        private void Move(Unit unit, float ingameStep)
        {
            unit.ShiftByX(ingameStep, this._screenHelper);
        }
    }
}
