/*
 * Holds a database bookkeeping row for sqlite-net: an auto-numbered id, an integer Update and a
 * Version string of up to 50 characters.
 */
using System;
using SQLite;

namespace DormeVel.DB.Entities
{
    [Table("DatabaseInfo")]
    public class DatabaseInfo
    {
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }

        [MaxLength(4)]
        public int Update { get; set; }

        [MaxLength(50)]
        public String Version { get; set; }

        public DatabaseInfo() { }
    }
}
