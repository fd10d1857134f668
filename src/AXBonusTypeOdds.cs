/*
 * Pairs a bonus type with an integer odds value, defaulting to triple_ball and 50.
 */
using System;

namespace ArkX
{
    public class AXBonusTypeOdds
    {
        public AXBonusType Type = AXBonusType.triple_ball;
        public int Odds = 50;
    }
}
