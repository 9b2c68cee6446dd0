/*
 * Describes a river by code, name, mile range and direction code, with an optional waterway key
 * and a nullable active flag.
 */
namespace CostStandards.Client.Models.MasterData
{
    public class RiverMaster
    {
        public Guid id { get; set; }
        public Guid? waterwayGuid { get; set; }
        public string riverCode { get; set; }
        public string riverName { get; set; }
        public decimal startMile { get; set; }
        public decimal? endMile { get; set; }
        public string dirCd { get; set; }
        public bool? active { get; set; }
    }
}
