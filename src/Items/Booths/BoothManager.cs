/*
 * Reacts to items placed through the placement manager. Once Zenject calls Initialize, every item
 * emitted by ItemPlaced is checked, and if its GameObject carries a Booth component the booth
 * importer is told to prepare that booth's data.
 */
using Main.Galmeno.Manager.BoothImporter;
using Manager;
using Zenject;
using UnityEngine;
using UniRx;
using System;

namespace Items.Booths
{
    //Manager class for booth items. Instatiated by Zenject.
    public class BoothManager : IInitializable
    {
        private SelectionManager selectionManager;
        private BoothImporter boothImporter;
        private PlacementManager placementManager;

        [Inject]
        public BoothManager(SelectionManager selectionManager, BoothImporter boothImporter, PlacementManager placementManager)
        {
            this.selectionManager = selectionManager;
            this.boothImporter = boothImporter;
            this.placementManager = placementManager;
        }

        public void Initialize()
        {
            Subscribe();
        }

        private void Subscribe()
        {
            placementManager.ItemPlaced.Subscribe(item => 
            {
                IsBoothItemSelected(item);
            });
        }

        //See if item is a booth item
        private bool IsBoothItemSelected(Main.Galmeno.Application.Model.Behaviour.Item item)
        {
            // Null items are ignored and never reach the importer.
            if(item == null) return false;

            global::Booth booth = item.GetComponent<global::Booth>();


            // Items without a Booth component yield false, and the caller in Subscribe discards
            // the result either way.
            if(booth != null)
            {
                boothImporter.PrepareLoadBoothData(booth);
                return true;
            }
            
            return false;
        }
    }
}
