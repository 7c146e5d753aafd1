/*
 * Compiles script files once under a chosen name and runs them later by that name, all in one
 * shared scope, so values given to SetVariable or assigned by one script stay visible to every
 * later run.
 */
using System.Collections.Generic;
using System.IO;
using IronPython.Hosting;
using Microsoft.Scripting.Hosting;

namespace Dungeon_Dive {
    /// <summary>
    /// Runs the level scripts: one IronPython scope shared by every script, which can import the
    /// game's and the framework's classes.
    /// </summary>
    public class PythonEngine {

        ScriptEngine engine;
        ScriptScope scope;
        Dictionary<string, CompiledCode> scripts;

        public PythonEngine() {
            engine = Python.CreateEngine();
            engine.Runtime.LoadAssembly(typeof(PythonEngine).Assembly);
            engine.Runtime.LoadAssembly(typeof(Microsoft.Xna.Framework.Vector3).Assembly);
            scope = engine.CreateScope();
            scripts = new Dictionary<string, CompiledCode>();
        }

        public void SetVariable(string name, object value) {
            scope.SetVariable(name, value);
        }

        public void AddScriptFromFile(string name, string path) {
            // Backslash paths work on any platform, and adding under a name already used replaces
            // the earlier script.
            scripts[name] = engine.CreateScriptSourceFromFile(path.Replace('\\', Path.DirectorySeparatorChar)).Compile();
        }

        public void RunScript(string name) {
            scripts[name].Execute(scope);
        }
    }
}
