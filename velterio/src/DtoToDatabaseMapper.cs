/*
 * Copies Title and Message between notification DTOs and stored notifications in either direction,
 * building a new object on each call.
 */
using miroTro.Dtos;
using dalvaNex.Notifications;

namespace velterio
{
    public class DtoToDatabaseMapper
    {
        public StoredNotification ToDatabase(NotificationDto dto)
            => new StoredNotification { Title = dto.Title, Message = dto.Message };

        public NotificationDto ToDto(StoredNotification data)
            => new NotificationDto { Title = data.Title, Message = data.Message };
    }
}
