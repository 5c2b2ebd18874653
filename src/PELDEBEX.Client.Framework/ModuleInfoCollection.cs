using System;
using System.Collections.Generic;
using System.Configuration;
using System.Windows.Forms;

namespace PELDEBEX.Client.Framework
{
    /// <summary>
    /// The client's modules by name; each module's form type is named in the program's config as
    /// "Module.&lt;name&gt;".
    /// </summary>
    public class ModuleInfoCollection
    {
        private static readonly ModuleInfoCollection m_instance = new ModuleInfoCollection();
        private readonly Dictionary<string, ModuleInfo> m_modules = new Dictionary<string, ModuleInfo>();

        public static ModuleInfoCollection InstanceOf()
        {
            return m_instance;
        }

        public ModuleInfo this[string name]
        {
            get
            {
                lock (m_modules)
                {
                    ModuleInfo module;
                    if (!m_modules.TryGetValue(name, out module))
                        m_modules[name] = module = new ModuleInfo(name);
                    return module;
                }
            }
        }
    }

    public class ModuleInfo
    {
        private readonly string m_name;
        private readonly List<Form> m_open = new List<Form>();

        public ModuleInfo(string name)
        {
            m_name = name;
        }

        /// <summary>How many of the module's forms are open.</summary>
        public int NumItems
        {
            get { lock (m_open) return m_open.Count; }
        }

        public object this[int index]
        {
            get { lock (m_open) return m_open[index]; }
        }

        /// <summary>Creates the module's form; a registered one counts as open until it closes.</summary>
        public object CreateModule(bool register)
        {
            var form = (Form)Activator.CreateInstance(Type.GetType(ConfigurationManager.AppSettings["Module." + m_name], true));
            if (register)
            {
                lock (m_open)
                    m_open.Add(form);
                form.FormClosed += (o, e) =>
                {
                    lock (m_open)
                        m_open.Remove(form);
                };
            }
            return form;
        }
    }
}
