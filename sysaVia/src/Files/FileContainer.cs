/*
 * Keeps the sub-files of one section together and keeps their visibility matched to the
 * container's own. Adding or removing a file raises FilesChanged through a weak event source, and
 * visibility changes raise PropertyChanged. Update applies a VisibilityInput and cascades it to
 * every held file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using velterio.Common;
using sysaVia.Events;
using WeakEvent;

namespace sysaVia.Files
{
	public class FileContainer : Entity, IFilesChanged, INotifyPropertyChanged
	{
		/// <summary>
		/// Subscribers are held weakly, so listening to FilesChanged does not keep a listener
		/// alive.
		/// </summary>
		private readonly WeakEventSource<FileChangedEventArgs> _filesChangedEventSource = new WeakEventSource<FileChangedEventArgs>();
		private readonly List<SubFile> _files = new List<SubFile>();
		private bool _isVisible;

		public FileContainer(int sectionId) : base(sectionId)
		{
			SectionId = sectionId;
			IsVisible = true;
		}

		public event EventHandler<FileChangedEventArgs> FilesChanged
		{
			add => _filesChangedEventSource.Subscribe(value);
			remove => _filesChangedEventSource.Unsubscribe(value);
		}

		public bool IsVisible
		{
			get => _isVisible;

			set
			{
				// Skipping equal values stops redundant PropertyChanged notifications.
				if (_isVisible == value)
				{
					return;
				}

				_isVisible = value;
				RaisePropertyChanged(nameof(IsVisible));
			}
		}

		public int SectionId { get; }

		public int Count => _files.Count;

		public IEnumerable<SubFile> GetFiles()
		{
			// Returns the live list, so adding or removing while a caller enumerates makes that
			// enumeration throw.
			return _files;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public bool RemoveFile(SubFile file)
		{
			// An absent file returns false without raising an event.
			if (_files.Remove(file))
			{
				RaiseFileRemoved(file);
				return true;
			}

			return false;
		}

		public void AddFile(SubFile file)
		{
			// A null file is ignored and no event is raised.
			if (file == null)
			{
				return;
			}

			if (file.SectionId != SectionId)
			{
				throw new ArgumentException("Tried to add subfile to container with mismatching SectionId");
			}

			// A new file adopts the container's visibility before it joins the list.
			if (file.IsVisible != IsVisible)
			{
				file.SetIsVisible(IsVisible);
			}

			_files.Add(file);
			RaiseFileAdded(file);
		}

		public void SetIsVisible(bool isVisible)
		{
			IsVisible = isVisible;
			_files.ForEach(x => x.SetIsVisible(isVisible));
		}

		public bool Update(ISectionInput input)
		{
			// Only a VisibilityInput whose value differs counts as a change, and only then does
			// this return true.
			if (input is VisibilityInput visibilityInput && visibilityInput.Value != IsVisible)
			{
				SetIsVisible(visibilityInput.Value);
				RaisePropertyChanged(nameof(IsVisible));
				return true;
			}

			return false;
		}

		private void RaisePropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		private void RaiseFileAdded(SubFile changedFile)
		{
			var eventArgs = new FileChangedEventArgs(FileOperation.Add, changedFile);
			_filesChangedEventSource.Raise(this, eventArgs);
		}

		private void RaiseFileRemoved(SubFile changedFile)
		{
			var eventArgs = new FileChangedEventArgs(FileOperation.Remove, changedFile);
			_filesChangedEventSource.Raise(this, eventArgs);
		}
	}
}
