/*
 * Runs one networked match of a top-down team shooter in a single window, either hosting it or
 * joining a host. The constructor prerenders the map and binds the unit list to the score grid,
 * and MainPage_Load then opens the socket and starts a 15 ms timer. Each tick moves and aims the
 * local player, fires, applies specialization effects and spawn-floor healing, broadcasts the
 * position, advances animations and repaints. Socket events are moved onto the UI thread and
 * applied by handleMessage. The player's own outgoing messages pass through send, which applies
 * them locally through the same path. Every message is a semicolon-separated string tagged with
 * one of the protocol constants.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Threading;
using System.Windows.Forms;

namespace Little_Strike {
    public class MainPage : System.Windows.Forms.Form {
        /// <summary>
        /// Shared by spawn-point choice, damage popups and weapon firing.
        /// </summary>
        public static Random rand = new Random();
        public const float defaultSpeed = Unit.baseSpeed;
        /// <summary>
        /// Assigned in MainPage_Load, so it holds the socket of the page loaded most recently.
        /// </summary>
        public static IHiddenSocket theSocket;

        // The host listens on this port and joiners connect to it.
        public const int port = 5310;
        // Message protocols. The sockets close on 0, SocketWrapper drops a client that sends no
        // JOIN within 2 seconds, and Specialization sends DEATH and INVISIBLE.
        public const int JOIN = 4, PLAYER = 5, MOVE = 6, SHOT = 7, HIT = 8, DEATH = 9, LEAVE = 10, INVISIBLE = 11;

        /// <summary>
        /// Volume for every sound effect, including the clicks on StartPage.
        /// </summary>
        public const int sfxVolume = 100;
        /// <summary>
        /// Side of a square map tile in pixels. The map bitmap, spawn positions and tileAt all
        /// scale by it.
        /// </summary>
        const int tileLength = 40;
        // Pixels a tick for each unit of speed, the same for every specialization.
        const float moveScale = 3f;
        /// <summary>
        /// Shot reach in pixels before Specialization.ModRange adjusts it. fire samples the line
        /// every 2 pixels, so 600 gives 301 samples.
        /// </summary>
        const double shotRange = 600;
        /// <summary>
        /// Lifetime in ticks of an error line in the kill feed; at the 15 ms interval that is
        /// roughly 4.5 seconds.
        /// </summary>
        const int killFeedCount = 300;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer timer_tick;
        /// <summary>
        /// Spawn menu: visible at start and after each death, hidden by button_spawn_Click.
        /// </summary>
        internal System.Windows.Forms.Panel panel_spawn;
        internal System.Windows.Forms.ComboBox comboBox_team;
        internal System.Windows.Forms.ComboBox comboBox_spec;
        private System.Windows.Forms.Label label_specDescription;
        internal System.Windows.Forms.ComboBox comboBox_weapon;
        private System.Windows.Forms.Label label_weaponDescription;
        internal System.Windows.Forms.Button button_spawn;
        private System.Windows.Forms.DataGridView dataGridView_score;

        /// <summary>
        /// Null when this page hosts; see the constructor.
        /// </summary>
        private IPAddress hostAddress;
        // This page's own socket; theSocket is the same one, for Specialization.
        internal IHiddenSocket socket;
        /// <summary>
        /// Indexed [row][column], that is [y][x].
        /// </summary>
        private Tile[][] map;
        /// <summary>
        /// Drawn once in the constructor so that Paint blits one bitmap instead of every tile.
        /// </summary>
        private Bitmap mapImage;
        /// <summary>
        /// Also an entry in units. Its ID is -1 until a ClientSocket.HASID event sets it.
        /// </summary>
        internal Unit player;
        /// <summary>
        /// A BindingList so that adds and removes show at once in the bound score grid.
        /// </summary>
        internal BindingList<Unit> units = new BindingList<Unit>();
        /// <summary>
        /// traces and ouches are advanced each tick and dropped once their animation method returns
        /// false.
        /// </summary>
        internal List<BulletTrace> traces = new List<BulletTrace>();
        internal List<Ouch> ouches = new List<Ouch>();
        /// <summary>
        /// Oldest first; each entry's expiryCount falls by one per tick.
        /// </summary>
        internal Queue<KillNotification> killFeed = new Queue<KillNotification>();
        /// <summary>
        /// triggerPulled is a one-shot set by a click and cleared each tick in play, while
        /// mouseHeld keeps automatic weapons firing.
        /// </summary>
        private bool up, down, left, right, mouseHeld, triggerPulled;
        /// <summary>
        /// In client (window) coordinates; adding camera turns it into world coordinates.
        /// </summary>
        private Point mouse;
        /// <summary>
        /// World position of the window's top-left corner, centred on the player each tick.
        /// </summary>
        private PointF camera;

        /// <summary>
        /// A null hostAddress hosts the game; any other joins the host there.
        /// </summary>
        public MainPage(string playerName, IPAddress hostAddress)
        {
            this.hostAddress = hostAddress;
            InitializeComponent();
            // mapList is static, so maps and weapons are built only by the first page created.
            if (Maps.mapList.Count == 0)
            {
                Maps.initMaps();
                Weapon.initWeapons();
            }
            map = Maps.mapList[0];
            // Width comes from row 0, so every row is expected to be as long; 20 by 15 tiles would
            // give an 800 by 600 bitmap.
            mapImage = new Bitmap(map[0].Length * tileLength, map.Length * tileLength);
            using (Graphics g = Graphics.FromImage(mapImage))
            {
                for (int y = 0; y < map.Length; y++)
                {
                    for (int x = 0; x < map[y].Length; x++)
                    {
                        g.DrawImage(map[y][x].image, x * tileLength, y * tileLength, tileLength, tileLength);
                    }
                }
            }
            // The local unit lives in units like the remote ones, so the grid, Paint and hit tests
            // treat it alike.
            player = new Unit(0, 0, defaultSpeed, tileLength, true, playerName);
            player.ID = -1;
            units.Add(player);
            dataGridView_score.DataSource = units;

            comboBox_team.Items.AddRange(new object[] { "Blue", "Red" });
            for (int i = 0; i < Specialization.noOfSpecs; i++)
            {
                comboBox_spec.Items.Add(Specialization.getName(i));
            }
            foreach (Weapon w in Weapon.weaponList)
            {
                comboBox_weapon.Items.Add(w.name);
            }
            // Setting the spec and weapon indexes raises their change handlers, which fill the
            // description labels.
            comboBox_team.SelectedIndex = 0;
            comboBox_spec.SelectedIndex = 0;
            comboBox_weapon.SelectedIndex = 0;
        }

        public static void UnhandledThreadExceptionHandler(object sender, ThreadExceptionEventArgs e)
        {
            // Logs type, message and stack trace; it neither rethrows nor closes anything.
            CrashDebugger.MustWriteLine(e.Exception.GetType() + ": " + e.Exception.Message + Environment.NewLine + e.Exception.StackTrace);
        }

        private void MainPage_Load(object sender, EventArgs e)
        {
            // The socket is made here rather than in the constructor, because the window handle
            // must exist before the event handlers can call BeginInvoke.
            if (hostAddress == null)
            {
                socket = new ServerSocket(IPAddress.Any, port);
            }
            else
            {
                socket = new ClientSocket(hostAddress, port);
            }
            theSocket = socket;
            socket.dataReceived += socket_dataReceived;
            socket.connectionInfo += socket_connectionInfo;
            // The host starts accepting on any local address; a joiner connects to hostAddress on
            // the same port.
            socket.attemptConnection();
            Sound.initGameBGM();
            timer_tick.Start();
        }

        // Socket events come on worker threads; units and controls are touched only on this
        // page's thread.
        private void socket_dataReceived(int type, int clientID, string message)
        {
            // BeginInvoke returns at once, so the socket thread never waits for the UI.
            BeginInvoke((Action)(() => handleMessage(type, clientID, message)));
        }

        private void socket_connectionInfo(int type, object info)
        {
            BeginInvoke((Action)(() => handleConnectionInfo(type, info)));
        }

        private void handleConnectionInfo(int type, object info)
        {
            if (type == ServerSocket.ESTABLISHED && socket is ServerSocket)
            {
                // ServerSocket accepts one client an attempt.
                socket.attemptConnection();
            }
            else if (type == ClientSocket.HASID)
            {
                // Only once its ID is known does a joiner announce itself with JOIN, carrying its
                // full state.
                player.ID = (int)info;
                socket.sendData(JOIN, playerState());
            }
            else if (type == ServerSocket.CLOSED && socket is ServerSocket)
            {
                Unit u;
                // info is the dropped client's ID. Removing the unit and sending LEAVE keeps the
                // host's and the remaining clients' lists alike.
                if (Unit.getUnitById(Convert.ToInt32(info), units, out u) && u != player)
                {
                    units.Remove(u);
                    socket.sendData(LEAVE, u.ID.ToString());
                }
            }
            else if (type == ClientSocket.CLOSED)
            {
                KillNotification.serverDisconnected(killFeed);
            }
            else if (type == ClientSocket.ERROR && socket is ClientSocket)
            {
                Exception ex = (Exception)info;
                // Shown for killFeedCount ticks in the kill feed.
                killFeed.Enqueue(new KillNotification("ERROR: " + ex.Message + ": " + ex.InnerException.Message, killFeedCount));
            }
        }

        private string playerState()
        {
            // Eight fields whose order must match the parse indexes 0 to 7 in handleMessage, for
            // example "Ann;True;False;False;0;0;0;False"; bool.Parse reads back the "True" and
            // "False" that bool.ToString writes.
            return player.name + ";" + player.isBlue + ";" + player.inPlay + ";" + player.isDead + ";" + player.kills + ";" + player.teamKills + ";" + player.deaths + ";" + player.isInvisible;
        }

        /// <summary>
        /// Sends a message and applies it here too, since nobody sends one back to its sender.
        /// </summary>
        private void send(int protocol, string message)
        {
            socket.sendData(protocol, message);
            // Uses the player's own ID so handleMessage finds the local unit as sender.
            handleMessage(protocol, player.ID, message);
        }

        internal void handleMessage(int protocol, int sender, string message)
        {
            string[] data = message.Split(';');
            Unit u;
            // Messages from an unknown sender are dropped, except JOIN and PLAYER, which create
            // the sender's unit.
            if (!Unit.getUnitById(sender, units, out u) && protocol != JOIN && protocol != PLAYER)
            {
                return;
            }
            switch (protocol)
            {
                case JOIN:
                case PLAYER:
                    if (u == null)
                    {
                        // A first sight of a sender adds its unit at the origin until its first
                        // MOVE arrives.
                        u = new Unit(0, 0, defaultSpeed, tileLength, true, data[0]);
                        u.ID = sender;
                        units.Add(u);
                    }
                    u.name = data[0];
                    u.isBlue = bool.Parse(data[1]);
                    u.inPlay = bool.Parse(data[2]);
                    u.isDead = bool.Parse(data[3]);
                    u.kills = int.Parse(data[4]);
                    u.teamKills = int.Parse(data[5]);
                    u.deaths = int.Parse(data[6]);
                    u.isInvisible = bool.Parse(data[7]);
                    if (protocol == JOIN)
                    {
                        // The newcomer learns of everyone already here from their answers.
                        socket.sendData(PLAYER, playerState());
                    }
                    break;
                case MOVE:
                    // Payload "x;y;rotation". The display fields are set too, so Paint shows the
                    // new place at once.
                    u.display_x = u._x = float.Parse(data[0]);
                    u.display_y = u._y = float.Parse(data[1]);
                    u.display_rotation = u.rotation = double.Parse(data[2]);
                    break;
                case SHOT:
                    // A covert operative's shots are neither seen nor heard by the other team.
                    if (data[0] == "1" && u.isBlue != player.isBlue)
                    {
                        break;
                    }
                    // The payload starts with a one-character covert flag and a semicolon, which
                    // Substring(2) strips. An unreadable trace brings neither line nor sound.
                    BulletTrace trace = BulletTrace.deSerialize(message.Substring(2));
                    if (trace != null)
                    {
                        traces.Add(trace);
                        Sound.playSFX(Sound.SFX_FIRE, sfxVolume);
                    }
                    break;
                case HIT:
                    Unit target;
                    // Payload "targetID;damage". Every receiver shows the popup, but only the
                    // target's own page applies the damage.
                    int dmg = int.Parse(data[1]);
                    if (Unit.getUnitById(int.Parse(data[0]), units, out target))
                    {
                        ouches.Add(new Ouch(target.display_x, target.display_y, dmg, rand));
                        if (target == player && !player.isDead)
                        {
                            // hitBy is told whether the shooter is on the player's team.
                            Specialization.hitBy(u.isBlue == player.isBlue, dmg, player);
                            Sound.playSFX(Sound.SFX_HURT, sfxVolume);
                            if (player.health <= 0)
                            {
                                // The shooter's ID goes out as the killer. The isDead check above
                                // keeps a later hit from killing the player twice.
                                socket.sendData(DEATH, u.ID.ToString());
                                die(u.ID.ToString());
                            }
                        }
                    }
                    break;
                case DEATH:
                    // The payload is the killer's ID, empty for a death by one's own hand.
                    Unit killer;
                    int killerID;
                    // u is the sender, the unit that died.
                    u.isDead = true;
                    u.deaths++;
                    // An empty or unknown killer, or a killer who is the dead unit, earns no
                    // credit; the notification then names the dead unit as its own killer.
                    if (int.TryParse(message, out killerID) && Unit.getUnitById(killerID, units, out killer) && killer != u)
                    {
                        // A kill of one's own team counts as a team kill, not a kill.
                        if (killer.isBlue == u.isBlue)
                        {
                            killer.teamKills++;
                        }
                        else
                        {
                            killer.kills++;
                        }
                    }
                    else
                    {
                        killer = u;
                    }
                    killFeed.Enqueue(KillNotification.generateKillNotification(killer, u));
                    break;
                case LEAVE:
                    // The payload is the leaving unit's ID, which replaces the sender's unit in u.
                    if (Unit.getUnitById(int.Parse(message), units, out u) && u != player)
                    {
                        units.Remove(u);
                    }
                    break;
                case INVISIBLE:
                    // A toggle, so one INVISIBLE message must be sent per change of state.
                    u.isInvisible = !u.isInvisible;
                    break;
            }
        }

        /// <summary>
        /// The local player dies: killerID is empty for a death by its own hand. The DEATH message
        /// has already gone out.
        /// </summary>
        private void die(string killerID)
        {
            // onDeath runs before the local DEATH handling marks the player dead and counts the
            // death.
            Specialization.onDeath(player);
            handleMessage(DEATH, player.ID, killerID);
            panel_spawn.Visible = true;
        }

        private void button_spawn_Click(object sender, EventArgs e)
        {
            Sound.playSFX(Sound.SFX_CLICK, sfxVolume);
            // Index 0 is "Blue", the first item added in the constructor.
            player.isBlue = comboBox_team.SelectedIndex == 0;
            // Full health before spec, since VANGUARD's speed follows the health left.
            player.health = 100;
            Specialization.spec(comboBox_spec.SelectedIndex, player);
            player.primaryWeapon = new EquippedWeapon(Weapon.weaponList[comboBox_weapon.SelectedIndex]);
            // Set again after the weapon is equipped, now to the maxHealth that spec chose.
            player.health = player.maxHealth;
            // spawnList[0] holds blue spawns and [1] red. The spawn tile is picked at random.
            List<Point> spawns = Maps.spawnList[player.isBlue ? 0 : 1];
            Point p = spawns[rand.Next(spawns.Count)];
            // Centres the hit box on the tile: tile column 3 and a hit_width of 30 give 3 * 40 +
            // (40 - 30) / 2 = 125.
            player.display_x = player._x = p.X * tileLength + (tileLength - player.hit_width) / 2;
            player.display_y = player._y = p.Y * tileLength + (tileLength - player.hit_length) / 2;
            player.inPlay = true;
            player.isDead = false;
            panel_spawn.Visible = false;
            // Takes focus back from the spawn button so the form's key handling goes on working.
            this.Focus();
            // Others learn of the spawn through PLAYER. The local unit is already updated, so send
            // is not used.
            socket.sendData(PLAYER, playerState());
        }

        private PointF centre(Unit u)
        {
            // Centre of the hit box in world pixels, used for aiming, shooting and spawn-floor
            // checks.
            return new PointF(u._x + u.hit_width / 2f, u._y + u.hit_length / 2f);
        }

        private Tile tileAt(float x, float y)
        {
            // Math.Floor keeps small negatives out of the map: x = -1 gives column -1 and null,
            // where a bare cast would give 0; x = 85 gives column 2.
            int row = (int)Math.Floor(y / tileLength), column = (int)Math.Floor(x / tileLength);
            if (row < 0 || row >= map.Length || column < 0 || column >= map[row].Length)
            {
                return null;
            }
            return map[row][column];
        }

        private bool walkable(float x, float y)
        {
            Tile t = tileAt(x, y);
            // Positions outside the map count as blocked.
            return t != null && t.walkable;
        }

        /// <summary>
        /// Whether the hit box, its top left corner at x, y, stands only on walkable tiles.
        /// </summary>
        private bool canStand(float x, float y)
        {
            // The -1 keeps a box that only touches the next tile off it: x = 10 with hit_width 30
            // reaches 39, still column 0. Only corners are checked, so this holds while the box is
            // no larger than a tile.
            return walkable(x, y) && walkable(x + player.hit_width - 1, y)
                && walkable(x, y + player.hit_length - 1) && walkable(x + player.hit_width - 1, y + player.hit_length - 1);
        }

        internal void timer_tick_Tick(object sender, EventArgs e)
        {
            if (player.inPlay && !player.isDead)
            {
                // Speed 1 moves 3 pixels a tick. Opposite keys held together cancel to zero.
                float step = player.speed * moveScale;
                float dx = (right ? step : 0) - (left ? step : 0);
                float dy = (down ? step : 0) - (up ? step : 0);
                // Each axis is tested on its own, so a blocked diagonal still slides along the
                // wall.
                if (canStand(player._x + dx, player._y))
                {
                    player._x += dx;
                }
                if (canStand(player._x, player._y + dy))
                {
                    player._y += dy;
                }
                PointF c = centre(player);
                camera = new PointF(c.X - ClientSize.Width / 2f, c.Y - ClientSize.Height / 2f);
                // Angle in degrees from the player's centre to the mouse in world coordinates: 0
                // points right and, with y growing downward, 90 points down.
                player.rotation = Math.Atan2(mouse.Y + camera.Y - c.Y, mouse.X + camera.X - c.X) * 180 / Math.PI;
                player.display_x = player._x;
                player.display_y = player._y;
                player.display_rotation = player.rotation;
                player.primaryWeapon.weaponTick(DateTime.Now.Ticks);
                // A click fires once; holding the button keeps firing only with an automatic
                // weapon.
                if (triggerPulled || (mouseHeld && player.primaryWeapon.weapon.automatic))
                {
                    fire();
                }
                triggerPulled = false;

                Specialization.constantEffect(player);
                TeamTile spawnFloor = tileAt(c.X, c.Y) as TeamTile;
                // Team 1 is blue and 2 red. Standing on one's own spawn floor heals by regen per
                // tick, capped at maxHealth.
                if (spawnFloor != null && spawnFloor.team == (player.isBlue ? 1 : 2) && player.health < player.maxHealth)
                {
                    player.health = Math.Min(player.maxHealth, player.health + spawnFloor.regen);
                }
                if (player.health <= 0)
                {
                    // Only CHEM_ADDICT's drain ends here, and constantEffect has sent its DEATH.
                    die("");
                }
                else
                {
                    // Sent every tick while alive, with values rounded to whole numbers.
                    socket.sendData(MOVE, player._x.ToString("0") + ";" + player._y.ToString("0") + ";" + player.rotation.ToString("0"));
                }
            }
            // Animations and the kill feed advance even while the player is dead or not yet
            // spawned.
            traces.RemoveAll(t => !t.animBullet());
            ouches.RemoveAll(o => !o.animateOuch());
            foreach (KillNotification kn in killFeed)
            {
                kn.expiryCount--;
            }
            // Entries leave only from the front, once its count reaches zero.
            while (killFeed.Count > 0 && killFeed.Peek().expiryCount <= 0)
            {
                killFeed.Dequeue();
            }
            Invalidate();
        }

        /// <summary>
        /// Fires toward the mouse; the shot stops at the first tile that isn't walkable or the
        /// first other living unit it crosses.
        /// </summary>
        private void fire()
        {
            Point aim = new Point((int)(mouse.X + camera.X), (int)(mouse.Y + camera.Y));
            // fireWeapon may move aim by ref, and a false return means no shot this tick.
            if (!player.primaryWeapon.fireWeapon(ref aim, rand, DateTime.Now.Ticks))
            {
                return;
            }
            double range = shotRange;
            Specialization.ModRange(ref range);
            PointF c = centre(player), end = c;
            // Math.Max keeps the step division defined when the aim is exactly at the centre.
            double length = Math.Max(1, Math.Sqrt((aim.X - c.X) * (aim.X - c.X) + (aim.Y - c.Y) * (aim.Y - c.Y)));
            Unit hit = null;
            // Walks 2 pixels at a time from the centre toward aim, beyond it if range allows,
            // until range is reached or a unit is hit.
            for (double d = 0; d <= range && hit == null; d += 2)
            {
                end = new PointF((float)(c.X + (aim.X - c.X) * d / length), (float)(c.Y + (aim.Y - c.Y) * d / length));
                if (!walkable(end.X, end.Y))
                {
                    // end stays on the first blocked point, so the trace stops at the wall.
                    break;
                }
                foreach (Unit u in units)
                {
                    if (u != player && u.inPlay && !u.isDead && new RectangleF(u._x, u._y, u.hit_width, u.hit_length).Contains(end))
                    {
                        hit = u;
                    }
                }
            }
            bool covert = Specialization.playerSpec == Specialization.COVERT_OPS;
            // Through send, so the shooter sees its own trace and hears the shot.
            send(SHOT, (covert ? "1;" : "0;") + new BulletTrace(c, end).serialize());
            if (hit != null)
            {
                int dmg = player.primaryWeapon.weapon.dmg;
                // damageMod is told whether the target is on the player's team.
                Specialization.damageMod(hit.isBlue == player.isBlue, ref dmg);
                // Sent through send too, so the local popup shows; the damage itself is applied on
                // the target's page.
                send(HIT, hit.ID + ";" + dmg);
            }
        }

        private void setDirection(Keys key, bool pressed)
        {
            switch (key)
            {
                // W, A, S and D set movement flags; other keys are ignored.
                case Keys.W: up = pressed; break;
                case Keys.S: down = pressed; break;
                case Keys.A: left = pressed; break;
                case Keys.D: right = pressed; break;
            }
        }

        internal void MainPage_KeyDown(object sender, KeyEventArgs e)
        {
            setDirection(e.KeyCode, true);
            // M toggles sound even while dead or in the spawn menu.
            if (e.KeyCode == Keys.M)
            {
                if (Sound.isMuted)
                {
                    Sound.Unmute();
                }
                else
                {
                    Sound.Mute();
                }
            }
            if (player.inPlay && !player.isDead)
            {
                // Reload only when ammoLeft, the ammunition outside the magazine that the HUD
                // shows after the slash, is above zero.
                if (e.KeyCode == Keys.R && player.primaryWeapon.ammoLeft > 0)
                {
                    player.primaryWeapon.reload(player);
                    Sound.playSFX(Sound.SFX_RELOAD, sfxVolume);
                }
                else if (e.KeyCode == Keys.D3)
                {
                    // The 3 key on the main row triggers the NINJA effect.
                    Specialization.doEffect(Specialization.NINJA, player);
                }
            }
        }

        internal void MainPage_KeyUp(object sender, KeyEventArgs e)
        {
            setDirection(e.KeyCode, false);
        }

        private void MainPage_MouseMove(object sender, MouseEventArgs e)
        {
            mouse = e.Location;
        }

        internal void MainPage_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Recorded here too, so a click without a prior move still aims at the click.
                mouse = e.Location;
                mouseHeld = true;
                triggerPulled = true;
            }
        }

        internal void MainPage_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                mouseHeld = false;
            }
        }

        private void MainPage_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(Color.Black);
            // Drawn at negative camera offset so the player's world position lands in the window's
            // centre.
            g.DrawImage(mapImage, -camera.X, -camera.Y, mapImage.Width, mapImage.Height);
            foreach (Unit u in units)
            {
                // An invisible unit is seen faded by its own team and not at all by the other.
                if (u.inPlay && !u.isDead && (!u.isInvisible || u.isBlue == player.isBlue))
                {
                    // getImage must return a bitmap the caller owns, since it is disposed after
                    // each draw.
                    using (Bitmap image = u.getImage())
                    {
                        // Sprites are 96 by 96, centred on the hit box's centre; 48 is half the
                        // sprite.
                        g.DrawImage(image, u.display_x + u.hit_width / 2f - 48 - camera.X, u.display_y + u.hit_length / 2f - 48 - camera.Y, 96, 96);
                    }
                }
            }
            foreach (BulletTrace t in traces)
            {
                g.DrawLine(Pens.Yellow, t.origin.X - camera.X, t.origin.Y - camera.Y, t.destination.X - camera.X, t.destination.Y - camera.Y);
            }
            foreach (Ouch o in ouches)
            {
                using (Brush b = new SolidBrush(o.colorOuch))
                {
                    g.DrawString(o.dmg, Font, b, o._x - camera.X, o._y - camera.Y);
                }
            }
            float y = 5;
            foreach (KillNotification kn in killFeed)
            {
                g.DrawString(kn.text, Font, Brushes.White, 5, y);
                // Kill feed lines stack downward 15 pixels apart from the top-left.
                y += 15;
            }
            if (player.inPlay && !player.isDead)
            {
                EquippedWeapon w = player.primaryWeapon;
                // The heads-up line shows health / max, the weapon with magazine / reserve
                // ammunition, and the specialization name.
                g.DrawString(player.health.ToString("0") + " / " + player.maxHealth.ToString("0") + "    " + w.weapon.name + " " + w.ammo + " / " + w.ammoLeft
                    + "    " + Specialization.getName(Specialization.playerSpec), Font, Brushes.White, 5, ClientSize.Height - 20);
            }
        }

        private void comboBox_spec_SelectedIndexChanged(object sender, EventArgs e)
        {
            label_specDescription.Text = Specialization.description(comboBox_spec.SelectedIndex);
        }

        private void comboBox_weapon_SelectedIndexChanged(object sender, EventArgs e)
        {
            label_weaponDescription.Text = Weapon.weaponList[comboBox_weapon.SelectedIndex].description;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // Closing the window closes the connection.
            if (disposing && socket != null)
            {
                // Unhooking before close keeps socket events raised during or after closing from
                // calling BeginInvoke on a disposed form.
                socket.dataReceived -= socket_dataReceived;
                socket.connectionInfo -= socket_connectionInfo;
                socket.close();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the spawn panel and the score grid, and sets a 15 ms timer. KeyPreview lets the
        /// form see keys before the focused control, DoubleBuffered keeps repaints from flickering,
        /// and the grid columns bind to the Unit members name, kills, teamKills and deaths.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            timer_tick = new System.Windows.Forms.Timer(components);
            panel_spawn = new System.Windows.Forms.Panel();
            comboBox_team = new System.Windows.Forms.ComboBox();
            comboBox_spec = new System.Windows.Forms.ComboBox();
            label_specDescription = new System.Windows.Forms.Label();
            comboBox_weapon = new System.Windows.Forms.ComboBox();
            label_weaponDescription = new System.Windows.Forms.Label();
            button_spawn = new System.Windows.Forms.Button();
            dataGridView_score = new System.Windows.Forms.DataGridView();
            this.SuspendLayout();
            timer_tick.Interval = 15;
            timer_tick.Tick += new System.EventHandler(timer_tick_Tick);
            comboBox_team.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBox_team.Location = new System.Drawing.Point(10, 10);
            comboBox_team.Size = new System.Drawing.Size(340, 21);
            comboBox_spec.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBox_spec.Location = new System.Drawing.Point(10, 40);
            comboBox_spec.Size = new System.Drawing.Size(340, 21);
            comboBox_spec.SelectedIndexChanged += new System.EventHandler(comboBox_spec_SelectedIndexChanged);
            label_specDescription.Location = new System.Drawing.Point(10, 65);
            label_specDescription.Size = new System.Drawing.Size(340, 130);
            comboBox_weapon.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBox_weapon.Location = new System.Drawing.Point(10, 200);
            comboBox_weapon.Size = new System.Drawing.Size(340, 21);
            comboBox_weapon.SelectedIndexChanged += new System.EventHandler(comboBox_weapon_SelectedIndexChanged);
            label_weaponDescription.Location = new System.Drawing.Point(10, 225);
            label_weaponDescription.Size = new System.Drawing.Size(340, 30);
            button_spawn.Location = new System.Drawing.Point(130, 265);
            button_spawn.Size = new System.Drawing.Size(100, 30);
            button_spawn.Text = "Spawn";
            button_spawn.Click += new System.EventHandler(button_spawn_Click);
            panel_spawn.BackColor = System.Drawing.SystemColors.Control;
            panel_spawn.Location = new System.Drawing.Point(220, 150);
            panel_spawn.Size = new System.Drawing.Size(360, 305);
            panel_spawn.Controls.Add(comboBox_team);
            panel_spawn.Controls.Add(comboBox_spec);
            panel_spawn.Controls.Add(label_specDescription);
            panel_spawn.Controls.Add(comboBox_weapon);
            panel_spawn.Controls.Add(label_weaponDescription);
            panel_spawn.Controls.Add(button_spawn);
            dataGridView_score.AutoGenerateColumns = false;
            dataGridView_score.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn() { DataPropertyName = "name", HeaderText = "Name" });
            dataGridView_score.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn() { DataPropertyName = "kills", HeaderText = "Kills", Width = 50 });
            dataGridView_score.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn() { DataPropertyName = "teamKills", HeaderText = "Team kills", Width = 50 });
            dataGridView_score.Columns.Add(new System.Windows.Forms.DataGridViewTextBoxColumn() { DataPropertyName = "deaths", HeaderText = "Deaths", Width = 50 });
            dataGridView_score.AllowUserToAddRows = false;
            dataGridView_score.ReadOnly = true;
            dataGridView_score.RowHeadersVisible = false;
            dataGridView_score.TabStop = false;
            dataGridView_score.Location = new System.Drawing.Point(540, 5);
            dataGridView_score.Size = new System.Drawing.Size(255, 110);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(800, 600);
            this.DoubleBuffered = true;
            this.KeyPreview = true;
            this.Controls.Add(panel_spawn);
            this.Controls.Add(dataGridView_score);
            this.Name = "MainPage";
            this.Text = "Little_Strike";
            this.Load += new System.EventHandler(MainPage_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(MainPage_Paint);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(MainPage_KeyDown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(MainPage_KeyUp);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(MainPage_MouseMove);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(MainPage_MouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(MainPage_MouseUp);
            this.ResumeLayout(false);
        }
    }
}
