/*
 * A game's name with box and logo art parsed from its JSON objects.
 */
using Microsoft.Xbox.Samples.Video.Models;

namespace TalvaNor.Services
{

    public class Game : CoreModel
    {
        public string Name { get; set; }
        public BoxImage BoxImages { get; set; }
        public LogoImage LogoImages { get; set; }
    }
}
