/*
 * Lists the application kinds as enum values, each tagged with a LocalizedDescription key; the
 * numbers are fixed explicitly, so reordering members keeps them stable.
 */
namespace EvraRen.Utilities
{
    public class AppTypesEnum
    {
        public enum AppType
        {
            [LocalizedDescription("evraRen")]
            EvraRen = 0,

            [LocalizedDescription("SYNKABLE")]
            Synkable = 1,

            [LocalizedDescription("TELREZA-DIC")]
            TELREZA_DIC = 2,

            [LocalizedDescription("liteView")]
            LiteView = 3,

            [LocalizedDescription("flcAnalysis")]
            FlcAnalysis = 4
        }
    }
}
