/*
 * Breaks chains on a layout that lasts across spins. After each spin, every paying symbol of a
 * winning line or scatter takes one chain from its cell, and the broken cells reach the view as
 * one display mechanic.
 */
using System.Collections.Generic;
using System.Linq;

namespace Engine
{
    /// <summary>
    /// Chains lie over cells of the window, Layout.Grid[reel][row] of them on each. Every winning
    /// symbol breaks one chain on its cell, and the spin tells the view which cells broke.
    /// </summary>
    public class BreakingChainsSlotFeature : ISlotFeature
    {
        public BreakingChainsSlotFeature(ChainLayout layout)
        {
            Layout = layout;
        }

        public ChainLayout Layout { get; private set; }

        /// <summary>
        /// The layout handed in, else the config's chain layout at LayoutIndex, else null.
        /// </summary>
        public static ChainLayout GetStartingLayout(SlotConfig config, BreakingChainsSlotFeatureParams bcParams)
        {
            // A layout handed in wins over LayoutIndex, even when the index is valid.
            if (bcParams.Layout != null)
            {
                return bcParams.Layout;
            }

            // A negative or too large index, say -1 or ChainLayouts.Count, gives null.
            if (bcParams.LayoutIndex >= 0 && bcParams.LayoutIndex < config.ChainLayouts.Count)
            {
                return config.ChainLayouts[bcParams.LayoutIndex];
            }

            return null;
        }

        public void PreSpinUpdate(MachineSymbols machineSymbols, User user)
        {
        }

        public void PostSpinUpdate(SpinResult result, User user)
        {
            ChainsDisplayMechanic mechanic = new ChainsDisplayMechanic();
            foreach (Winning winning in result.Winnings)
            {
                foreach (SymbolWithPosition position in GetWinningPositions(winning))
                {
                    // Cells outside the layout or with no chains left are passed over, so no count
                    // drops below zero. The Any check makes a cell shared by two winnings lose one
                    // chain a spin, not two.
                    if (position.x < Layout.Width && position.y < Layout.Height && Layout.Grid[position.x][position.y] > 0
                        && !mechanic.ChainsToBreak.Any(p => p.x == position.x && p.y == position.y))
                    {
                        // Layout.Grid is changed in place, so broken chains stay broken on later
                        // spins.
                        Layout.Grid[position.x][position.y]--;
                        mechanic.ChainsToBreak.Add(new Point2(position.x, position.y));
                    }
                }
            }

            // With nothing broken, the spin carries no chains mechanic.
            if (mechanic.ChainsToBreak.Count > 0)
            {
                result.DisplayMechanics.Add(mechanic);
            }
        }

        public void PostResourceGrantedUpdate(SpinResult spin, User user)
        {
        }

        private static IEnumerable<SymbolWithPosition> GetWinningPositions(Winning winning)
        {
            if (winning is WinningLine)
            {
                return (winning as WinningLine).GetWinningPaylineSymbols(true);
            }
            if (winning is WinningScatter)
            {
                return (winning as WinningScatter).Symbols;
            }
            // Other kinds of winning break no chains.
            return Enumerable.Empty<SymbolWithPosition>();
        }
    }
}
