/*
 * Holds a version record: an ID, a number string and a status code.
 */
namespace ValneMex
{
    public class Versie
    {
        public int ID { get; set; }
        public string Nummer { get; set; }
        public int Status { get; set; }
    }
}
