/*
 * Runs timed fades by stepping the shared colour cColor by 0.01 on each call, with a countdown
 * pause between phases. LaunchFade waits, fades in, waits, then fades out; it then either advances
 * to the next launch image or, after the last one, switches to the menu state and resets.
 * MenuBgFade loops: it fades out, changes the menu background while dark, fades in, then holds.
 * All state is static and shared by both sequences, including currentTexture, which indexes both
 * arrays. For that reason the launch sequence calls ResetVals before the menu sequence starts.
 */
using System;
using Tile_Engine.Tiles;
using Tile_Engine.Items;
using NBT;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace Tile_Engine.Utils
{
    public static class Fader
    {
        private static int count = 50;
        private static bool isCounting = true;
        public static Texture2D[] menuBG = new Texture2D[2];
        public static Texture2D[] launchBG = new Texture2D[1];
        public static int currentTexture = 0;
        public static byte currAction = 0;

        /// <summary>
        /// This starts at zero and count starts at 50, so the launch sequence begins dark and waits
        /// 50 calls before it fades in.
        /// </summary>
        public static Vector4 cColor = new Vector4(0, 0, 0, 0);

        public static bool FadeOut()
        {
            // Only X is tested, and all four components move together. The fade ends once X falls
            // into (-1, 0], which takes about 100 calls from 1.
            if (Math.Ceiling(cColor.X) == 0)
                return true;
            else
            {
                cColor.X -= 0.01f;
                cColor.Y -= 0.01f;
                cColor.Z -= 0.01f;
                cColor.W -= 0.01f;
                return false;
            }
        }

        public static bool FadeIn()
        {
            // The fade ends once X reaches [1, 2), which takes about 100 calls from 0.
            if (Math.Floor(cColor.X) == 1)
                return true;
            else
            {
                cColor.X += 0.01f;
                cColor.Y += 0.01f;
                cColor.Z += 0.01f;
                cColor.W += 0.01f;
                return false;
            }

        }

        public static void LaunchFade()
        {
            // When count reaches 0, counting stops and count stays at 0, so the active fade step
            // runs on every later call until its phase finishes.
            if (isCounting)
                count--;

            if (count == 0)
            {
                isCounting = false;
                if (currAction == 0)
                {
                    if (FadeIn())
                    {
                        currAction = 1;
                        isCounting = true;
                        count = 30;
                    }
                }
                else if (currAction == 1)
                {
                    if (FadeOut())
                        if (currentTexture + 1 < launchBG.Length)
                        {
                            currentTexture++;
                            currAction = 0;
                            isCounting = true;
                            count = 30;
                        }
                        else
                        {
                            currAction = 2;
                            isCounting = true;
                            count = 30;
                        }
                }
                else if (currAction == 2)
                {
                    // ResetVals leaves the colour full white, count at 200 and currentTexture at
                    // 0, so the menu shows background 0 for 200 calls before its first fade.
                    Game1.currentState = Game1.GameState.InMenu;
                    ResetVals();
                }
            }
        }

        public static void MenuBgFade()
        {
            if (isCounting)
                count--;

            if (count == 0)
            {
                isCounting = false;

                if (currAction == 0)
                {
                    // The background is swapped only once the screen is fully faded out, so the
                    // change is not visible.
                    if (FadeOut())
                    {
                        isCounting = true;
                        count = 20;
                        currAction = 1;
                        NextMenuBg();
                    }
                }
                else if (currAction == 1)
                    if (FadeIn())
                    {
                        isCounting = true;
                        // After fading in, the new background holds for 200 calls before the next
                        // fade-out.
                        count = 200;
                        currAction = 0;
                    }
            }
        }

        public static void ResetVals()
        {
            count = 200;
            isCounting = true;
            currentTexture = 0;
            cColor = new Vector4(1, 1, 1, 1);
            currAction = 0;
        }

        private static void NextMenuBg()
        {
            // This wraps around past the last slot; with two slots the index alternates 0, 1, 0.
            if (currentTexture + 1 < menuBG.Length)
            {
                currentTexture++;
            }
            else
            {
                currentTexture = 0;
            }
        }

    }
}
