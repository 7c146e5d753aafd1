/*
 * Writes lines to a text file opened at construction, flushing each one at once, after a
 * timestamped first line.
 */
namespace Dungeon_Dive {
    public class Log {
        private System.IO.StreamWriter logfile;

        public Log(string filename) {
            logfile = new System.IO.StreamWriter(filename);
            logfile.AutoFlush = true;
            logfile.WriteLine("Logfile begun " + System.DateTime.Now.ToString());
        }

        public void Write(string str) {
            logfile.WriteLine(str);
        }
    }
}
