/*
 * While the hero is within 1000 units on the ground plane, the monster turns to him and steps
 * Speed units. It undoes the step if the step hits a wall, the hero or another entity of the
 * level. At most once a second, when the sphere ahead of it meets the hero, it plays its attack
 * once and hits him with its AttackType.
 */
using System;
using Microsoft.Xna.Framework;

namespace Dungeon_Dive {
    /// <summary>
    /// A monster of one element, holding as many tokens of it as its strength. It walks to the hero
    /// when he is near and hits him.
    /// </summary>
    public class Monster : GameEntity {

        Level level;
        Elements element;
        TimeSpan sinceAttack;
        TimeSpan attackDelay;

        public Monster(Game1 game, Level level, string name, int strength) : base(game, name) {
            this.level = level;
            Random random = (Random)game.Services.GetService(typeof(Random));
            element = (Elements)random.Next(4);
            // AddToken keeps five at most, so strength above 5 counts as 5; below 3 the monster
            // hits with the standard attack, -1.
            for (int n = 0; n < strength; n++) AddToken(element);
            attackDelay = TimeSpan.FromSeconds(1);
            // Starts at the delay, so the first contact hits at once.
            sinceAttack = attackDelay;
        }

        public Elements GetElement() {
            return element;
        }

        public override void Update(GameTime gameTime) {
            PlayerCharacter hero = level.TPC;
            sinceAttack += gameTime.ElapsedGameTime;

            Vector3 toHero = hero.Position - Position;
            toHero.Y = 0;
            // The hero is near within five tiles.
            if (toHero.Length() < 1000) {
                // Atan2(x, z) fits the facing (sin, 0, cos): the hero straight along +X gives π/2.
                Rotation = (float)Math.Atan2(toHero.X, toHero.Z);
                Vector3 oldPosition = Position;
                Position += new Vector3((float)Math.Sin(Rotation), 0, (float)Math.Cos(Rotation)) * Speed;
                bool collides = level.WallCollision(this) || level.CharacterCollision(this, hero);
                foreach (GameEntity ent in level.Entities)
                    if (ent != this && level.CharacterCollision(this, ent)) collides = true;
                if (collides) Position = oldPosition;
            }

            // A finished one-shot attack goes back to looping the walk.
            if (CurrentAnim == "attack" && Stopped) CurrentAnim = "walk";
            if (sinceAttack >= attackDelay && GetAttackVolume().Intersects(hero.BoundingSphere)) {
                PlayOnce("attack");
                hero.HandleHit(AttackType);
                sinceAttack = TimeSpan.Zero;
            }

            base.Update(gameTime);
        }
    }
}
