using velterio.Common;
using CSharpFunctionalExtensions;
using sysaVia.Files;
using sysaVia.Forms;
using System.Collections.Generic;
using System.Linq;

namespace valdeLio.Automations
{
    /// <summary>
    /// For a file with many subfiles every section must have it's own file container.
    /// Incase there is a repeatable section.
    /// </summary>
    public class SetFileContainerService
    {
        /// <summary>
        /// Changes File containers by setting or unsetting files
        /// </summary>
        public void SetUnsetFileContainers(File file, Form form)
        {
            SetUnsetFileContainers(file, form.RepeatableSections);
        }

        private void SetUnsetFileContainers(FileBase file, IEnumerable<RepeatableSection> sections)
        {
           sections.ToList()
                .ForEach(x => SetUnsetFileContainers(file, x));
        }

        /// <summary>
        /// Makes sure this section has a container on the file, adding one if none is found. The
        /// .Tap step then continues only when a container was found. A newly added container is not
        /// searched in this pass.
        /// </summary>
        private void SetUnsetFileContainers(FileBase file, RepeatableSection section)
        {
           file.TryGetContainerForSection(section.Id)
                .ToResult("Could not find section")
                .TapError( x => file.AddContainer(section.Id))
                .Tap( x => SetUnsetFileContainers(x, section.RepeatableSections));
        }

        /// <summary>
        /// Each file in a container is a repeated instance, so nested sections have to get
        /// containers inside every instance.
        /// </summary>
        private void SetUnsetFileContainers(FileContainer container, IEnumerable<RepeatableSection> sections)
        {
            container
                .GetFiles()
                .ToList()
                .ForEach( x => SetUnsetFileContainers(x, sections));
        }

        
    }
}
