/*
 * Exposes OfflineMapRepository through the alveTo offline map types. Each call converts between
 * SavedMap or MapHeader and the database models with GeoToDatabaseMapper, while locking and
 * transactions stay in the underlying repository.
 */
using alveTo.OfflineMaps;
using System.Collections.Generic;
using System.Linq;

namespace dalvaNex.OfflineMaps
{
    public class DomainOfflineMapRepository : IOfflineMapRepository
    {
        private readonly OfflineMapRepository _repository;
        private readonly GeoToDatabaseMapper _mapper;

        public DomainOfflineMapRepository(OfflineMapRepository repository, GeoToDatabaseMapper mapper)
        {
            _repository = repository;
            _mapper = mapper;
        }

        public void DeleteMap(string mapName)
        {
            _repository.DeleteMap(mapName);
        }

        /// <summary>
        /// Null when no map has this name.
        /// </summary>
        public SavedMap GetFullMap(string mapName)
        {
            var map = _repository.GetFullMap(mapName);
            return map == null ? null : _mapper.ToGeo(map);
        }

        public IEnumerable<MapHeader> GetMapHeaders()
        {
            // ToList runs the mapping now, so callers get a finished list rather than a deferred
            // query over the headers.
            return _repository.GetMapHeaders()
                .Select(x => _mapper.ToGeo(x))
                .ToList();
        }

        public void SaveMap(SavedMap savedMap)
        {
            var dbMap = _mapper.ToDatabase(savedMap);
            _repository.SaveMap(dbMap);
        }
    }
}
