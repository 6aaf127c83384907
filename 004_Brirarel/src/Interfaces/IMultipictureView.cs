/*
 * Multi-cell video screen contract. Frames, previews, indicators, size and authorization messages
 * address a cell by Guid, while titles, hiding and one load indicator use its position. SetCellId
 * links the two schemes by giving a position a new Guid. ShowFrames takes a batch of frames keyed
 * by cell Guid.
 */
using System;
using System.Collections.Generic;
using Common.Helpers;
using Manager;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

namespace Brirarel.Interfaces
{
    public interface IMultipictureView
    {
		void ShowFrames(Dictionary<Guid, RawFrame> frame);

        void ShowLoadIndicator(Guid cellId);

        void ShowLoadIndicator(int cellPosition);

	    
        void ShowNoConnectionIndicator(Guid cellId);

        void ShowPreview(Guid cellId, RawFrame frame);

        void ShowGrid(UserView grid);

        void SetTitle(string title, bool isServerView);

        void SetCellTitle(int cellPosition, string title);
        void SetCellId(int cellPosition, Guid newId);
        void HideCell(int cellPosition);

        Size GetCellSize(Guid cellId);

        void ShowNoAutorizationMessage(Guid cellId);
    }
}
