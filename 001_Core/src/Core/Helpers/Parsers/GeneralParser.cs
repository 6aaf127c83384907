/*
 * Collects bytes from a stream into a growable buffer that parsing subclasses read from.
 * UpdateBuffer first calls CheckAndResize so that the requested portion fits after dataSize. It
 * then reads, advances dataSize and fullCount, and recomputes tailSize as the unparsed bytes past
 * currentPos. Subclasses override GetNextData to consume the buffer.
 */
using System;
using System.IO;


namespace Core.Helpers.Parsers
{
    class GeneralParser
    {
        protected Stream stream;
        protected byte[] buffer;
        protected const int MaxBuffSize = 2097152; // 2 МБ - постоянная ограничена.
        protected int buffSize = 131072;
        protected int MinReceivedBytes;
        protected const int maxRead = 1024*50;
        protected int dataSize;
        protected int tailSize;
        protected int currentPos;
        protected long fullCount;


        public GeneralParser(Stream stream)
        {
            this.stream = stream;
            buffer = new byte[buffSize];
            currentPos = 0;
            dataSize = 0;
            tailSize = 0;
        }

        /// <summary>
        /// Stream.Read may return fewer bytes than portion, and returns zero at end of stream. The
        /// actual count is returned and is the only amount added to dataSize and fullCount.
        /// </summary>
        public int UpdateBuffer(int portion)
        {
            CheckAndResize(portion);
            var readed = stream.Read(buffer, dataSize, portion);//чтение из потока прошло успешно
            dataSize += readed;
            tailSize = dataSize - currentPos;
            fullCount += readed;
            return readed;
        }

        /// <summary>
        /// Grows by exactly portion on each pass. For example, with buffSize 131072, dataSize
        /// 131072 and portion 51200, one pass gives 182272. The limit is checked before growing, so
        /// the buffer can end up to one portion above MaxBuffSize before the exception is thrown.
        /// </summary>
        public void CheckAndResize(int portion)
        {
                        
            // Проверка буфера
            while (buffSize-dataSize < portion)
            {
                if (buffSize > MaxBuffSize)
                {
                    throw new IOException("Превышен лимит буфера "+buffSize+" Б (слишком мало пришедших данных)");
                }
                Array.Resize(ref buffer, buffSize + portion);
                buffSize += portion;
            }  
        }

        // Проверка буфера
        public void CheckAndResize(ref byte[] buff, int _buffSize, int _dataSize, int portion)
        { 
            // _buffSize is a by-value copy, so the caller's size variable is not updated. Only
            // buff itself is replaced through ref.
            while (_buffSize - _dataSize < portion)
            {
                if (_buffSize > MaxBuffSize)
                {
                    throw new IOException("Превышен лимит буфера " + _buffSize + " Б (слишком мало пришедших данных)");
                }
                Array.Resize(ref buff, _buffSize + portion);
                _buffSize += portion;
            }  
        }

        // Метод будет уникален для всех наследников и изменен.
        public virtual byte[] GetNextData()
        {
            // The base implementation has no data to return and always gives null.
            return null;
        }
    }
}
